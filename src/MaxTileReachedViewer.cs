/*
 * Displays a game result's highest tile as text and as a color, updating on each published
 * GameResult message.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class MaxTileReachedViewer : MonoBehaviour
{
    public Text NumberLabel;
    public Image ColorImage;

    protected void Start()
    {
        MessageBroker.Default.Receive<HexMatch.GameResult>().Subscribe(UpdateVisual).AddTo(this);
        // Subscribing only catches results published later, so the last stored result is drawn at
        // once.
        UpdateVisual(HexMatch.Instance.GetLastGameResult());
    }

    private void UpdateVisual(HexMatch.GameResult result)
    {
        NumberLabel.text = result.MaxReached.ToString();
        ColorImage.color = HexMatch.Instance.GameSettings.Colors[HexHelper.NumberToIndex(result.MaxReached)];
    }
}
