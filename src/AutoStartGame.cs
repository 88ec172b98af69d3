/*
 * Restarts the game one frame after start and, when the stored session count is exactly 1,
 * publishes a request for the tutorial popup.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using System;

public class AutoStartGame : MonoBehaviour
{
    protected void Start()
    {
        Observable.TimerFrame(1).Subscribe(_ =>
        {
            SingletonMono<HexMatch>.Instance.RestartGame(true);

            int session = SessionHelper.Session;
            if (session == 1)
            {
                MessageBroker.Default.Publish(new PopupMessage(){Name = "Tutorial"});
            }
        });
    }
}
