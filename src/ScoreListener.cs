/*
 * Keeps the assigned Text showing the game's reactive score as it changes.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;

public class ScoreListener : MonoBehaviour
{
    public Text ScoreText;

    protected void Start()
    {
        HexMatch.Instance.score.SubscribeToText(ScoreText);
    }
}
