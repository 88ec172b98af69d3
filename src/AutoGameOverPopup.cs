/*
 * Pop-up that scales in when enabled. On the next click or touch it scales out, deactivates itself
 * and publishes a request to open the popup named GameOver.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

public class AutoGameOverPopup : MonoBehaviour
{
    private bool _waitRelease;
    private bool _isHiding;

    protected void OnEnable()
    {
        _isHiding = false;
        // A finger already down when the popup appears must lift first, so the touch that brought
        // it up does not also dismiss it.
        _waitRelease = Input.touchCount > 0;

        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }

    protected void Update()
    {
        if (_isHiding) return;

        if (_waitRelease)
        {
            if (Input.touchCount == 0)
            {
                _waitRelease = false;
            }

            return;
        }

        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
        {
            // Setting this first stops every later frame from starting another scale-out tween.
            _isHiding = true;
            transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                gameObject.SetActive(false);
                MessageBroker.Default.Publish(new PopupMessage {Name = "GameOver"});
            });
        }
    }
}
