/*
 * Shows the game's reactive score in the Text component on this GameObject.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ScoreViewer : MonoBehaviour
{
    protected void Start()
    {
        HexMatch.Instance.score.SubscribeToText(GetComponent<Text>());
    }
}
