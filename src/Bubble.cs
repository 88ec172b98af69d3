/*
 * Wraps one bubble's sprite renderer and text label so its color and displayed text can be read or
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bubble : MonoBehaviour {
    public HexCell hexCell;
    public SpriteRenderer bubble;
    public bool isDirty = false;
    public Text label;
    public Animator animationController;

    public Color GetBubbleColor() => this.bubble.color;
    public void SetBubbleColor(Color c) => this.bubble.color = c;

    public void SetLabel(string text) => this.label.text = text;
}
