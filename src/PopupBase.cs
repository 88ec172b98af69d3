/*
 * Base for popups. Enabling scales the popup from zero to full size, and ClosePopup scales it back
 * to zero before OnClosed deactivates it.
 */
using UnityEngine;
using DG.Tweening;

public class PopupBase : MonoBehaviour
{
    /// <summary>
    /// Set by PopupController when a RegisterPopup message arrives.
    /// </summary>
    [HideInInspector] public string PopupName;
    public bool CloseFromOutside;

    private float _duration = 0.5f;

    protected virtual void OnEnable()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, _duration).SetEase(Ease.OutBack);
    }

    public void ClosePopup()
    {
        transform.DOScale(Vector3.zero, _duration).SetEase(Ease.InBack).OnComplete(OnClosed);
    }

    protected virtual void OnClosed() { gameObject.SetActive(false); }
}
