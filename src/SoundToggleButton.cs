/*
 * Each Toggle value change flips SoundController.SoundOn, whatever the toggle's new value. The
 * image shows SpriteOn or SpriteOff to match SoundOn.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof (Toggle))]
public class SoundToggleButton : MonoBehaviour 
{
    public Image TargetImage;
    public Sprite SpriteOn;
    public Sprite SpriteOff;

    protected void Start ()
    {
        GetComponent<Toggle>().onValueChanged.AsObservable().Subscribe(_ =>
        {
            SingletonMono<SoundController>.Instance.SoundOn.Value ^= true;
        });

        SingletonMono<SoundController>.Instance.SoundOn
            .Subscribe(v =>
            {
                TargetImage.sprite = v ? SpriteOn : SpriteOff;
            });
    }
}
