/*
 * Turns the attached Button into a close control for the nearest PopupBase above it. It publishes
 * a Close message that PopupController matches against popup names.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof (Button))]
public class ClosePopupButton : MonoBehaviour
{
    private PopupBase _selfPopup;
    private PopupMessage _cachedMessage;

    protected void Awake()
    {
        _selfPopup = GetComponentInParent<PopupBase>();
        // Built once and reused on every click.
        _cachedMessage = new PopupMessage {Action = PopupMessage.ActionType.Close, Name = _selfPopup.PopupName};
    }

    protected void Start ()
    {
        GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
        {
            MessageBroker.Default.Publish(_cachedMessage);
        });
    }
}
