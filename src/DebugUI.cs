/*
 * Binds debug controls to the HexMatch controller through UniRx: each slider writes its rounded
 * value into a reactive setting on the controller, and the matching label subscribes to that
 * setting so it shows the current value. The restart button restarts the game, and a timer label
 * refreshes once per second. The strategy dropdown is filled from a local enum and preselected to
 * the controller's current strategy type.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;

public class DebugUI : MonoBehaviour {
    public HexMatch GameController;
    public Text movesText;
    public Text scoreText;
    public Text comboText;
    public Button restartButton;
    public Slider SizeSlider;
    public Text SizeSliderText;
    public Slider PointSlider;
    public Text PointSliderText;
    public Slider MinConnectionSlider;
    public Text MinConnectionText;
    public Slider ClosedExtraPointSlider;
    public Text ClosedExtraPointText;
    public Slider SpawnColor;
    public Text SpawnColorText;
    public Toggle SpawnAtPositionToggle;
    public Toggle PlayWithTapToggle;
    public Text TimeText;

    public Dropdown SpawnStrategyDropdown;

    void Start() {
        SizeSlider
            .OnValueChangedAsObservable()
            .Subscribe(v => {
                // Slider values are floats, and RoundToInt rounds halves to the even integer, so
                // 4.5 becomes 4 and 5.5 becomes 6.
                this.GameController.boardSize.Value = Mathf.RoundToInt(v);
            });
        // The label follows the property itself rather than the slider, so it also updates when
        // the size is changed by other code.
        this.GameController.boardSize.SubscribeToText(SizeSliderText, v => $"Size: {v}");

        PointSlider
            .OnValueChangedAsObservable()
            .Subscribe(v => {
                this.GameController.pointSize.Value = Mathf.RoundToInt(v);
            });

        this.GameController.pointSize.SubscribeToText(PointSliderText, v => $"Point Size: {v}");

        MinConnectionSlider
            .OnValueChangedAsObservable()
            .Subscribe(v => {
                this.GameController.minSelectedTiles.Value = Mathf.RoundToInt(v);
            });
        this.GameController.minSelectedTiles.SubscribeToText(MinConnectionText, v => $"Min Connection: {v}");

        ClosedExtraPointSlider
            .OnValueChangedAsObservable()
            .Subscribe(v => {
                this.GameController.closedExtraPoint.Value = Mathf.RoundToInt(v);
            });
        this.GameController.closedExtraPoint.SubscribeToText(ClosedExtraPointText, v => $"Closed Extra Point: {v}");

        SpawnAtPositionToggle
            .OnValueChangedAsObservable()
            .Subscribe(v => {
                Debug.LogError("removed");
            });

        PlayWithTapToggle
            .OnValueChangedAsObservable()
            .Subscribe(v => {
                Debug.LogError("removed");
            });

        SpawnColor
            .OnValueChangedAsObservable()
            .Subscribe(v => {
                this.GameController.spawnColor.Value = Mathf.RoundToInt(v);
            });
        this.GameController.spawnColor.SubscribeToText(SpawnColorText, v => $"Spawn Color: {v}");

        restartButton.OnClickAsObservable().Subscribe(_ => {
            this.GameController.RestartGame(false);
        });

        // Samples at most once per second and skips updates once the game is over. The text is
        // rebuilt from the current property values rather than the emitted one, showing total game
        // time with the time since the last move in parentheses.
        this.GameController.gameTime.AsObservable()
        .Concat(this.GameController.lastMoveTime.AsObservable())
        .Sample(System.TimeSpan.FromSeconds(1))
        .Where(_ => !this.GameController.isGameOver.Value)
        .SubscribeToText(TimeText, v => GetElapsedString(this.GameController.gameTime.Value) + "(" + GetElapsedString(this.GameController.lastMoveTime.Value) + ")");

        var spawnStrategies = System.Enum.GetValues(typeof(SpawnStrategy)).Cast<SpawnStrategy>().Select(v => v.ToString()).ToList();

        var defaultStrategy = this.GameController.SpawnColorStrategy.GetType().Name;
        SpawnStrategyDropdown.ClearOptions();
        SpawnStrategyDropdown.AddOptions(spawnStrategies);
        // Preselection compares option text with the class name of the current strategy object, so
        // it only matches when that name equals one of the enum names; FindIndex gives -1
        // otherwise.
        SpawnStrategyDropdown.value = SpawnStrategyDropdown.options.FindIndex(f => f.text == defaultStrategy);
        SpawnStrategyDropdown.OnValueChangedAsObservable().Subscribe(v => {
            Debug.Log("removed");
        });
    }

    static string GetElapsedString(float elapsedSecond) {
        // Fractional seconds are truncated and Minutes excludes whole hours, so 3725 seconds
        // displays as 02:05.
        var ts = new System.TimeSpan(0, 0, 0, (int)elapsedSecond);
        return string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
    }

    enum SpawnStrategy {
        RandomA,
        RandomB,
        RandomC,
        RandomD,
    }
}
