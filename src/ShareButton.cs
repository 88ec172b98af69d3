/*
 * On click, shows ScreenShotObject and shares a screenshot with a fixed text and the product name
 * through NativeShare. It hides the object again in the completion callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ShareButton : MonoBehaviour
{
    public GameObject ScreenShotObject;

    protected void Start()
    {
        GetComponent<Button>().OnClickAsObservable().Subscribe(_ =>
        {
            ShareScreenShot();
        });
    }

    private void ShareScreenShot()
    {
        ScreenShotObject.SetActive(true);

        var text = "Ha ha ha!";

        NativeShare.Instance.ShareScreenshotWithText(text, Application.productName, () => { ScreenShotObject.SetActive(false); });
    }
}
