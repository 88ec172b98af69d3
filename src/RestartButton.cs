/*
 * Calls HexMatch.RestartGame with false whenever the required Button on this object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(Button))]
public class RestartButton : MonoBehaviour
{
    protected void Start()
    {
        GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
        {
            SingletonMono<HexMatch>.Instance.RestartGame(false);
        });
    }
}
