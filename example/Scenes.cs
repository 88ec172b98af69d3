// The engine's part: builds in code the objects the game's scenes would hold, with their fields set
// as the scripts expect. No scene file; art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Inactive roots in creation order, handed to EngineLoop.LoadScene; nothing clears it, and
    /// Program builds once.
    /// </summary>
    private static readonly List<GameObject> Roots = new List<GameObject>();

    /// <summary>
    /// Set only by the game scenes; Program draws no grid, popups or scale line while it is null.
    /// </summary>
    public static Transform Board;
    public static Transform GameArea;
    /// <summary>
    /// Every popup in build order, for Program's "open popups" line.
    /// </summary>
    public static readonly List<PopupBase> Popups = new List<PopupBase>();
    /// <summary>
    /// Objects whose transform Program prints each time; filled in the basics and sequences scenes.
    /// </summary>
    public static readonly List<Transform> Targets = new List<Transform>();

    /// <summary>Builds the named scene, then activates its root objects in order.</summary>
    public static bool Build(string scene)
    {
        switch (scene)
        {
            case "game":
                Game(false);
                break;
            case "autogameover":
                Game(true);
                break;
            case "basics":
                var basics = Add<Basics>("Basics", null);
                basics.cubeA = Target("cubeA", new Vector3(0, 0, 0));
                basics.cubeB = Target("cubeB", new Vector3(3, 0, 0));
                break;
            case "sequences":
                Add<Sequences>("Sequences", null).target = Target("cube", Vector3.zero);
                break;
            default:
                // Nothing is made for an unknown name, so Roots stays empty and nothing is loaded.
                return false;
        }
        EngineLoop.LoadScene(Roots);
        return true;
    }

    /// <summary>A new object under parent, or an inactive root, carrying the given components.</summary>
    private static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var gameObject = new GameObject(name);
        // A root starts inactive and waits in Roots; a child keeps its own active flag and goes
        // under its parent, so the whole tree is wired while its root is off.
        if (parent == null)
        {
            gameObject.SetActive(false);
            Roots.Add(gameObject);
        }
        else
        {
            gameObject.transform.SetParent(parent);
        }
        // Components are added in the order given.
        foreach (var type in components)
            gameObject.AddComponent(type);
        return gameObject;
    }

    private static T Add<T>(string name, Transform parent) where T : Component => (T)Make(name, parent, typeof(T)).GetComponent(typeof(T));

    private static Transform Target(string name, Vector3 position)
    {
        // A root of its own, listed so Program prints its transform after each command.
        var target = Make(name, null).transform;
        target.localPosition = position;
        Targets.Add(target);
        return target;
    }

    private static Text Label(string name, Transform parent, string text)
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Every button here carries a Button and a ButtonSound ahead of any extra components.
    /// </summary>
    private static GameObject ButtonObject(string name, Transform parent, params Type[] more) =>
        Make(name, parent, new[] { typeof(Button), typeof(ButtonSound) }.Concat(more).ToArray());

    private static RectTransform Area(string name, Transform parent, float width, float height)
    {
        var area = Add<RectTransform>(name, parent);
        area.rect = new Rect(0, 0, width, height);
        return area;
    }

    private static Slider Slider(string name, Transform parent, float min, float max, float value)
    {
        var slider = Add<Slider>(name, parent);
        slider.wholeNumbers = true;
        // Unity's Slider clamps value to minValue..maxValue, so the bounds go first: value 4 set
        // before maxValue 6 would be cut to the default maximum of 1. wholeNumbers also rounds the
        // value.
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        return slider;
    }

    private static T Popup<T>(string name, Transform parent, GameObject registry, bool closeFromOutside) where T : PopupBase
    {
        var popup = Add<T>(name, parent);
        // Every popup starts inactive; Program lists a popup only while it is active.
        popup.gameObject.SetActive(false);
        popup.CloseFromOutside = closeFromOutside;
        // One RegisterPopup per popup, all on the shared registry object, pairing this name with
        // the popup; the OpenPopupButton names set below are "Menu" and "Shop".
        var register = registry.AddComponent<RegisterPopup>();
        register.PopupName = name;
        register.Popup = popup;
        Popups.Add(popup);
        return popup;
    }

    private static void Game(bool autoGameOver)
    {
        // Built first, so its Start sets the remote defaults before the Starts that read them.
        Make("RemoteConfig", null, typeof(RemoteConfigWrapper));
        // Program's Tap maps cells to screen points through Camera.main.
        Add<Camera>("Main Camera", null).transform.localPosition = new Vector3(0, 0, -10);

        // Made with new GameObject, not Make, so it stays out of Roots and is never loaded; the
        // templates built under it keep an inactive parent.
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        var settings = ScriptableObject.CreateInstance<Settings>();
        // The same clip objects go into the bubble's animator states below.
        settings.MergeAnim = new AnimationClip("merge", 0.3f);
        settings.DestroyAnim = new AnimationClip("destroy", 0.4f);
        settings.HexCellPrefab = HexCellPrefab(holder.transform);
        settings.BubblePrefab = BubblePrefab(holder.transform, settings);
        // Eighteen colours: red rises by i / 17 from 0 to 1, green falls the same, and blue cycles
        // 0, 0.5, 1 by i % 3; i = 4 gives (0.24, 0.76, 0.5).
        settings.Colors = Enumerable.Range(0, 18).Select(i => new Color(i / 17f, 1 - i / 17f, i % 3 / 2f)).ToList();
        settings.MergeSound = new AudioClip("merge", 0.2f);
        settings.MergeCompleteSound = new AudioClip("merge_complete", 0.3f);
        settings.AscensionSound = new AudioClip("ascension", 0.5f);
        settings.GameOverSound = new AudioClip("game_over", 1f);
        settings.ButtonSound = new AudioClip("button", 0.1f);
        settings.PitchStep = 0.1f;
        settings.SavePerMove = 1;

        var hexMatch = Add<HexMatch>("HexMatch", null);
        hexMatch.GameSettings = settings;
        // Board is HexMatch's child, so it shares that root's activation; the same transform is
        // the game's rootObject and Program's grid.
        hexMatch.rootObject = Board = Make("Board", hexMatch.transform).transform;

        Make("SoundController", null, typeof(SoundController));
        // Kept for the purchase listeners wired to the shop's buy button.
        var noAds = Add<NoAds>("NoAds", null);
        Make("AutoStartGame", null, typeof(AutoStartGame));
        Make("EventLogger", null, typeof(EventLogger));
        Make("SocialController", null, typeof(SocialController));
        Make("GetFirebaseId", null, typeof(GetFirebaseId));
        Make("DebugHelper", null, typeof(DebugHelper));
        Make("VideoAds", null, typeof(VideoAds));

        // A root area the size of the screen; all UI below hangs under it.
        var canvas = Area("Canvas", null, Screen.width, Screen.height);
        var banner = Add<BannerAd>("BannerAd", canvas);
        // Both placeholders are full width and 180 high.
        banner.BannerPlaceholder = Area("BannerPlaceholder", banner.transform, Screen.width, 180);
        banner.NoAdsPlaceholder = Area("NoAdsPlaceholder", banner.transform, Screen.width, 180);

        // The HUD holds score, best score and the menu, restart and shop buttons; HUDState gets
        // Show for play and Hide for game over.
        var hudState = Add<ChangeWithGameState>("HUDState", canvas);
        var hud = Make("HUD", hudState.transform);
        hudState.Container = hud;
        hudState.PlayAction = ChangeWithGameState.Action.Show;
        hudState.GameOverAction = ChangeWithGameState.Action.Hide;
        var score = Make("Score", hud.transform, typeof(Text), typeof(ScoreListener));
        // Listener and text share one object, linked here.
        score.GetComponent<ScoreListener>().ScoreText = score.GetComponent<Text>();
        Make("HighScore", hud.transform, typeof(Text), typeof(HighScoreViewer));
        ButtonObject("MenuButton", hud.transform, typeof(OpenPopupButton)).GetComponent<OpenPopupButton>().PopupName = "Menu";
        ButtonObject("RestartButton", hud.transform, typeof(RestartButton));
        // The shop button carries both ShopButton and an OpenPopupButton naming the Shop popup.
        ButtonObject("ShopButton", hud.transform, typeof(ShopButton), typeof(OpenPopupButton)).GetComponent<OpenPopupButton>().PopupName = "Shop";

        var scaler = Add<GameAreaScaler>("GameArea", canvas);
        scaler.SlimSize = 0.9f;
        scaler.NormalSize = 1f;
        scaler.ReferenceArea = canvas;
        // The scaler's reference is the full canvas and it scales its own object; Program prints
        // that object's x scale.
        scaler.GameArea = scaler.gameObject;
        GameArea = scaler.transform;

        Label("SplashText", Make("Splash", canvas, typeof(HideOnStart)).transform, "Loading");

        var controller = Add<PopupController>("PopupController", canvas);
        // ClickBlocker is a plain button under the canvas that starts inactive.
        controller.ClickBlocker = ButtonObject("ClickBlocker", canvas).GetComponent<Button>();
        controller.ClickBlocker.gameObject.SetActive(false);
        var registry = Make("PopupRegistry", canvas);

        // Tutorial, Menu and Shop pass true for CloseFromOutside; NoMoves and GameOver pass false.
        var tutorial = Popup<TutorialPopup>("Tutorial", canvas, registry, true);
        Label("TutorialText", tutorial.transform, "Tap two or more equal neighbours to merge them");
        tutorial.SkipButton = ButtonObject("SkipButton", tutorial.transform).GetComponent<Button>();

        var menu = Popup<MenuPopup>("Menu", canvas, registry, true);
        menu.ContinueButton = ButtonObject("ContinueButton", menu.transform).GetComponent<Button>();
        var sound = Make("SoundToggle", menu.transform, typeof(Toggle), typeof(SoundToggleButton)).GetComponent<SoundToggleButton>();
        sound.TargetImage = Add<Image>("SoundIcon", sound.transform);
        sound.SpriteOn = new Sprite { name = "sound_on" };
        sound.SpriteOff = new Sprite { name = "sound_off" };
        ButtonObject("LeaderboardButton", menu.transform, typeof(LeaderboardButton));
        ButtonObject("AchievementButton", menu.transform, typeof(AchievementButton));
        ButtonObject("FacebookButton", menu.transform, typeof(RedirectToFacebook));
        ButtonObject("StoreButton", menu.transform, typeof(RedirectToStore));

        var shop = Popup<ShopPopup>("Shop", canvas, registry, true);
        Label("ShopText", shop.transform, "Remove ads");
        // The productId and both purchase events lead to the NoAds object kept above.
        var buy = ButtonObject("BuyNoAds", shop.transform, typeof(IAPButton)).GetComponent<IAPButton>();
        buy.productId = "ads.remove";
        buy.onPurchaseComplete.AddListener(noAds.OnPurchase);
        buy.onPurchaseFailed.AddListener(noAds.OnPurchaseFailed);
        ButtonObject("RestoreButton", shop.transform, typeof(RestorePurchaseButton));
        ButtonObject("CloseShop", shop.transform, typeof(ClosePopupButton));

        // autogameover swaps NoMovesPopup for a plain PopupBase with an AutoGameOverPopup added;
        // both keep the name NoMoves and the same label.
        PopupBase noMoves = autoGameOver
            ? Popup<PopupBase>("NoMoves", canvas, registry, false)
            : Popup<NoMovesPopup>("NoMoves", canvas, registry, false);
        if (autoGameOver)
            noMoves.gameObject.AddComponent<AutoGameOverPopup>();
        Label("NoMovesText", noMoves.transform, "No moves left");

        // GameOver is a plain PopupBase; its children carry the final score, best, top tile, share
        // and restart parts.
        var gameOver = Popup<PopupBase>("GameOver", canvas, registry, false);
        Make("FinalScore", gameOver.transform, typeof(Text), typeof(ScoreViewer));
        Make("Best", gameOver.transform, typeof(Text), typeof(HighScoreViewer));
        var maxTile = Add<MaxTileReachedViewer>("MaxTile", gameOver.transform);
        maxTile.NumberLabel = Label("MaxTileNumber", maxTile.transform, "");
        maxTile.ColorImage = Add<Image>("MaxTileColor", maxTile.transform);
        var share = ButtonObject("ShareButton", gameOver.transform, typeof(ShareButton)).GetComponent<ShareButton>();
        share.ScreenShotObject = Label("ShareCard", gameOver.transform, "Share card").gameObject;
        // The share card starts inactive under the game-over popup.
        share.ScreenShotObject.SetActive(false);
        ButtonObject("GameOverRestart", gameOver.transform, typeof(RestartButton));

        DebugPanel(hexMatch, canvas);
    }

    private static void DebugPanel(HexMatch hexMatch, Transform canvas)
    {
        var panel = Add<DebugUI>("DebugUI", canvas);
        var t = panel.transform;
        panel.GameController = hexMatch;
        panel.restartButton = ButtonObject("DebugRestart", t).GetComponent<Button>();
        // Each slider starts from the matching HexMatch value as it stands at build time, while
        // every root is still inactive; board size, for one, is held within 2 to 6.
        panel.SizeSlider = Slider("SizeSlider", t, 2, 6, hexMatch.boardSize.Value);
        panel.SizeSliderText = Label("SizeText", t, "");
        panel.PointSlider = Slider("PointSlider", t, 2, 4, hexMatch.pointSize.Value);
        panel.PointSliderText = Label("PointText", t, "");
        panel.MinConnectionSlider = Slider("MinConnectionSlider", t, 2, 5, hexMatch.minSelectedTiles.Value);
        panel.MinConnectionText = Label("MinConnectionText", t, "");
        panel.ClosedExtraPointSlider = Slider("ClosedExtraPointSlider", t, 0, 3, hexMatch.closedExtraPoint.Value);
        panel.ClosedExtraPointText = Label("ClosedExtraPointText", t, "");
        panel.SpawnColor = Slider("SpawnColorSlider", t, 2, 8, hexMatch.spawnColor.Value);
        panel.SpawnColorText = Label("SpawnColorText", t, "");
        // Toggles and the dropdown keep their default values; only the panel's references are set.
        panel.SpawnAtPositionToggle = Add<Toggle>("SpawnAtPositionToggle", t);
        panel.PlayWithTapToggle = Add<Toggle>("PlayWithTapToggle", t);
        panel.TimeText = Label("TimeText", t, "");
        panel.SpawnStrategyDropdown = Add<Dropdown>("SpawnStrategyDropdown", t);
    }

    private static GameObject HexCellPrefab(Transform holder)
    {
        var cell = Add<HexCell>("HexCell", holder);
        // The template's colour index starts at -1, with white as the normal and a yellow as the
        // highlight colour.
        cell.newColorIndex = -1;
        cell.baseNormalColor = Color.white;
        cell.baseHighlightColor = new Color(1, 0.9f, 0.2f);
        // hexBase is a child sprite named Base.
        cell.hexBase = Add<SpriteRenderer>("Base", cell.transform);
        return cell.gameObject;
    }

    private static GameObject BubblePrefab(Transform holder, Settings settings)
    {
        var bubble = Add<Bubble>("Bubble", holder);
        // Sprite and label are children of the bubble; Program reads label.text for the grid.
        bubble.bubble = Add<SpriteRenderer>("Sprite", bubble.transform);
        bubble.label = Label("Label", bubble.transform, "");
        bubble.animationController = bubble.gameObject.AddComponent<Animator>();
        // Three states, each a flag name with a clip and a behaviour type; merge and destroy reuse
        // the Settings clips, while create gets its own 0.3 s clip.
        bubble.animationController.runtimeAnimatorController = new RuntimeAnimatorController()
            .AddState("isMerge", settings.MergeAnim, typeof(MergeAnimation))
            .AddState("isDestroying", settings.DestroyAnim, typeof(MergeCompleteAnimation))
            .AddState("isCreating", new AnimationClip("create", 0.3f), typeof(CreateAnimation));
        return bubble.gameObject;
    }
}
