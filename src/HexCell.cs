/*
 * Holds one hexagonal board cell: its coordinates, the bubble it contains, a base sprite that can
 * be highlighted, and a color index that sets the bubble's color and numeric label. A pending
 * color can be staged in newColorIndex and then committed with ApplyColor. Color lookup goes
 * through the HexMatch singleton's settings.
 */
using UnityEngine;

public class HexCell : MonoBehaviour {

    public Color baseHighlightColor;
    public Color baseNormalColor;
    public Color lineColor;

    public Bubble containedBubble;
    public Vector2 axialCoordinate; // cube coordinate
    public Vector2 offsetCoordinate; // offset cooridnate to place in 2d plane
    public bool isHighlighted = false;

    public HexCell parent;
    public int range = 0;

    public int colorIndex;
    public int newColorIndex;

    public SpriteRenderer hexBase;

    private void Awake() {
        reset();
    }

    public void setContainingBubble(Bubble b) {
        this.containedBubble = b;
    }

    public void reset() {
        setBaseColor(this.baseNormalColor);
        isHighlighted = false;
        hexBase.enabled = false;
    }

    public void highLightBase() {
        hexBase.enabled = true;
        setBaseColor(this.baseHighlightColor);
        isHighlighted = true;
    }

    void setBaseColor(Color c) {
        this.hexBase.color = c;
    }

    public void SetColor(int index) {
        this.colorIndex = index;
        UpdateColor();
    }

    public bool ApplyColor() {
        // -1 marks no pending color, so nothing changes and false is returned; after applying, the
        // field is set back to -1, so a repeated call does nothing.
        if (this.newColorIndex == -1) {
            return false;
        }
        SetColor(this.newColorIndex);
        this.newColorIndex = -1;
        return true;
    }

    [ContextMenu("Update Color")]
    void UpdateColor() {
        var colorCount = SingletonMono<HexMatch>.Instance.GameSettings.Colors.Count;
        // The color wraps by index, so with 4 colors index 5 uses color 1, while the label shows 2
        // to the power index+1, so index 3 shows 16.
        this.containedBubble.SetBubbleColor(SingletonMono<HexMatch>.Instance.GameSettings.Colors[this.colorIndex % colorCount]);
        var value = (int)Mathf.Pow(2, this.colorIndex + 1);
        containedBubble.SetLabel(value.ToString());
    }

}
