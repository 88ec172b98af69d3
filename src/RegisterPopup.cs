/*
 * Publishes itself in Start, so PopupController, which subscribed in Awake, registers Popup under
 * PopupName.
 */
using UnityEngine;
using UniRx;

public class RegisterPopup : MonoBehaviour
{
    public string PopupName;
    public PopupBase Popup;

    protected void Start()
    {
        MessageBroker.Default.Publish(this);
    }
}
