/*
 * Plays the game's configured button sound through SoundController whenever the required Button on
 * this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(Button))]
public class ButtonSound : MonoBehaviour 
{
	protected void Start ()
	{
		GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
		{
            SingletonMono<SoundController>.Instance.PlaySound(SingletonMono<HexMatch>.Instance.GameSettings.ButtonSound, 1.0f);
		});
	}
}
