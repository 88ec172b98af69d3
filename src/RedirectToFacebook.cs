/*
 * Opens the link stored under remote config key link_facebook when the attached Button is clicked.
 * The link is read once in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class RedirectToFacebook : MonoBehaviour 
{
    protected void Start()
    {
        string link = SingletonMono<RemoteConfigWrapper>.Instance.GetStringValue("link_facebook", string.Empty);

        GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
        {
            Application.OpenURL(link);
        });
    }
}
