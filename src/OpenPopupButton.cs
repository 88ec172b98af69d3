/*
 * Publishes a PopupMessage carrying only PopupName on each click. Action keeps its default, the
 * first enum member Open, so PopupController opens that popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class OpenPopupButton : MonoBehaviour
{
    public string PopupName;

    protected void Start()
    {
        GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
        {
            OpenPopup();
        });
    }

    private void OpenPopup()
    {
        MessageBroker.Default.Publish(new PopupMessage {Name = PopupName});
    }
}
