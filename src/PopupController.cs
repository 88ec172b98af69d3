/*
 * Opens, closes and tracks popups in response to MessageBroker messages, and keeps the game paused
 * while any popup is open. Popups join a name registry through RegisterPopup messages. An Open
 * message adds the named popup to ActivePopups, and the add handler shows it while closing every
 * other popup. A popup leaves ActivePopups when it is disabled after its close animation, which
 * also hides the click blocker if it was shown. When the list empties during game over, the
 * GameOver popup is requested.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class PopupController : MonoBehaviour
{
    public Button ClickBlocker;

    /// <summary>
    /// Kept in opening order; the last entry is the one that CloseActivePopup and the click blocker
    /// close.
    /// </summary>
    public readonly ReactiveCollection<PopupBase> ActivePopups = new ReactiveCollection<PopupBase>();
    private readonly Dictionary<String, PopupBase> _availablePopups = new Dictionary<string, PopupBase>(StringComparer.Ordinal);

    protected void Awake()
    {
        MessageBroker.Default.Receive<RegisterPopup>().Subscribe(p =>
        {
            p.Popup.PopupName = p.PopupName;
            // Dictionary.Add throws if the same name is registered twice.
            _availablePopups.Add(p.PopupName, p.Popup);
        }).AddTo(this);

        MessageBroker.Default.Receive<PopupMessage>().Subscribe(p =>
        {
            switch (p.Action)
            {
                case PopupMessage.ActionType.Open:
                    // An unregistered name makes the indexer throw KeyNotFoundException.
                    OpenPopup(_availablePopups[p.Name]);
                    break;
                case PopupMessage.ActionType.Close:
                    ClosePopup(p.Name);
                    break;
                case PopupMessage.ActionType.CloseActive:
                    CloseActivePopup();
                    break;
                default:
                    break;
            }
        }).AddTo(this);

        ClickBlocker.OnClickAsObservable().Subscribe(_ =>
        {
            CloseActivePopup();
        });

        MessageBroker.Default.Receive<HexMatch.GameStart>().Subscribe(_ =>
        {
            // Removal runs over a copy because the collection cannot change while it is being
            // enumerated. Each removal triggers OnPopupClosed.
            ActivePopups.ToList().ForEach(p =>
            {
                ActivePopups.Remove(p);
            });
        }).AddTo(this);

        MessageBroker.Default.Receive<HexMatch.GameResult>().Subscribe(_ =>
        {
            MessageBroker.Default.Publish(new PopupMessage {Name = "NoMoves"});
        }).AddTo(this);
    }

    protected void Start()
    {
        RegisterPauseCallbacks();

        ActivePopups.ObserveAdd().Subscribe(OnNewPopupOpened);
        ActivePopups.ObserveRemove().Subscribe(OnPopupClosed);
        // Example: the last popup closes and the count hits zero. Three frames later, the GameOver
        // popup opens only if the list is still empty and the game is over.
        ActivePopups.ObserveCountChanged(true).Where(c => c == 0).DelayFrame(3).Where(c => ActivePopups.Count == 0 && SingletonMono<HexMatch>.Instance.isGameOver.Value).Subscribe(_ =>
        {
            MessageBroker.Default.Publish(new PopupMessage {Name = "GameOver"});
        });
    }

    private void RegisterPauseCallbacks()
    {
        ActivePopups.ObserveCountChanged(true).Where(c => c > 0).Subscribe(c => { SingletonMono<HexMatch>.Instance.isPaused.Value = true; });
        // Unpausing waits 0.5 seconds, the same length as PopupBase's close animation, and is
        // skipped if another popup opened in the meantime.
        ActivePopups.ObserveCountChanged(true).Where(c => c == 0).Delay(TimeSpan.FromSeconds(0.5f)).Where(_ => ActivePopups.Count == 0).Subscribe(c => { SingletonMono<HexMatch>.Instance.isPaused.Value = false; });
    }

    private void OnNewPopupOpened(CollectionAddEvent<PopupBase> p)
    {
        // Take(1) ends the subscription after the first disable, so each opening sets up exactly
        // one removal.
        p.Value.OnDisableAsObservable().Take(1).Subscribe(_ =>
        {
            ActivePopups.Remove(p.Value);
        });

        if (p.Value.CloseFromOutside)
        {
            ClickBlocker.gameObject.SetActive(true);
        }

        ActivePopups.ToList().ForEach(x =>
        {
            if (x != p.Value)
            {
                x.ClosePopup();
            }
            else
            {
                x.gameObject.SetActive(true);
            }
        });
    }

    private void OnPopupClosed(CollectionRemoveEvent<PopupBase> p)
    {
        if (p.Value.CloseFromOutside)
        {
            ClickBlocker.gameObject.SetActive(false);
        }

        p.Value.ClosePopup();
    }

    private void OpenPopup(PopupBase popup)
    {
        ActivePopups.Add(popup);
    }

    private void ClosePopup(string popupName)
    {
        if (ActivePopups.Count == 0) return;

        // The list does not change inside this loop, because removal waits until the close tween
        // finishes and disables the popup.
        foreach (var popup in ActivePopups)
        {
            if (popup.PopupName == popupName)
            {
                popup.ClosePopup();
            }
        }
    }

    private void CloseActivePopup()
    {
        if (ActivePopups.Count == 0) return;

        ActivePopups[ActivePopups.Count - 1].GetComponent<PopupBase>().ClosePopup();
    }
}
