/*
 * On every platform except iPhone, this object gets a ClosePopupButton, so clicking it closes its
 * popup.
 */
using UnityEngine;
using UniRx;

public class RestorePurchaseButton : MonoBehaviour 
{
    protected void Start()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            gameObject.AddComponent<ClosePopupButton>();
        }
    }
}
