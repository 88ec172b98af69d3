/*
 * Popup whose Skip button closes it with PopupBase's scale-out animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class TutorialPopup : PopupBase 
{
    public Button SkipButton;

	protected void Start ()
    {
        SkipButton.OnClickAsObservable().Subscribe( _ =>
        {
            ClosePopup();
        });
	}
}
