/*
 * Keeps the Text component on this object showing HexMatch's highscore as it changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class HighScoreViewer : MonoBehaviour
{
    protected void Start ()
    {
        SingletonMono<HexMatch>.Instance.highscore.SubscribeToText(GetComponent<Text>());
    }
}
