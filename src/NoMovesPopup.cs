/*
 * Popup that closes on the first click or touch. Once its close animation deactivates it, it asks
 * for the GameOver popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class NoMovesPopup : PopupBase
{
    public Button GotItButton;
    
    private bool _waitRelease;
    private bool _isEnd;
    
    protected void Start()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // A touch held when the popup appears must be released before another touch can close it.
        _waitRelease = IsTouching();
    }

    protected void Update()
    {
        if (_waitRelease)
        {
            if (!IsTouching())
            {
                _waitRelease = false;
            }

            return;
        }

        if (IsTouching()) 
        {
            ClosePopup();
        }
    }

    protected override void OnClosed()
    {
        base.OnClosed();
        OpenGameOverPopup();
    }

    private void OpenGameOverPopup()
    {
        gameObject.SetActive(false);
        MessageBroker.Default.Publish(new PopupMessage { Name = "GameOver" });
    }

    private bool IsTouching()
    {
        // GetMouseButtonDown is true only on the press frame, but touchCount stays above zero
        // while a finger is down.
        return Input.GetMouseButtonDown(0) || Input.touchCount > 0;
    }
    
    private void EndAnim()
    {
        _isEnd = true;
        
        var anim = GetComponent<Animation>();
        // A negative speed plays the nomovesleft clip backwards, and CloseSelfIfActive sets speed
        // back to 1.
        anim["nomovesleft"].speed = -1;
        anim.Play();
    }

    private void CloseSelfIfActive()
    {
        if (_isEnd)
        {
            _isEnd = false;
            OpenGameOverPopup();
            var anim = GetComponent<Animation>();
            anim["nomovesleft"].speed = 1;
        }
    }
}
