/*
 * Makes the attached Button interactable only while the remote config flag enabled_shop is true,
 * defaulting to false. It checks once at start and again on each RemoteConfigUpdated message.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ShopButton : MonoBehaviour {

    protected void Start()
    {
        UpdateState();

        MessageBroker.Default.Receive<RemoteConfigUpdated>().Subscribe(_ =>
        {
            UpdateState();
        }).AddTo(this);
    }

    private void UpdateState()
    {
        var enabled = SingletonMono<RemoteConfigWrapper>.Instance.GetBooleanValue("enabled_shop", false);
        GetComponent<Button>().interactable = enabled;
    }
}
