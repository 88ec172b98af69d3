/*
 * Scales the game area once at start: SlimSize when the reference rect is narrower than tall,
 * otherwise NormalSize, square rects included.
 */
using UnityEngine;

public class GameAreaScaler : MonoBehaviour
{
    public float SlimSize;
    public float NormalSize;

    public RectTransform ReferenceArea;
    public GameObject GameArea;

    protected void Start()
    {
        if (ReferenceArea.rect.width < ReferenceArea.rect.height)
        {
            GameArea.transform.localScale = Vector3.one * SlimSize;
        }
        else
        {
            GameArea.transform.localScale = Vector3.one * NormalSize;
        }
    }
}
