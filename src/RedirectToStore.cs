/*
 * Opens the link stored under remote config key link_store on every click. The link is read once
 * in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class RedirectToStore : MonoBehaviour
{
    protected void Start()
    {
        string link = SingletonMono<RemoteConfigWrapper>.Instance.GetStringValue("link_store", string.Empty);

        GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
        {
            Application.OpenURL(link);
        });
    }
}
