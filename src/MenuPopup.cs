/*
 * Popup whose Continue button closes it with PopupBase's scale-out animation.
 */
using UnityEngine.UI;
using UniRx;

public class MenuPopup : PopupBase
{
    public Button ContinueButton;

	protected void Start ()
    {
	    ContinueButton.OnClickAsObservable().Subscribe( _ =>
	    {
	        ClosePopup();
	    });
	}
}
