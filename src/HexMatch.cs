/*
 * Runs a hex-grid colour-merge game. It builds a roughly circular board of cells holding bubbles,
 * and reads a finished touch to select the tapped cell's connected group of the same colour. When
 * that group is large enough, it marks the group dirty, stores a higher colour index on the tapped
 * cell, adds score and plays timed merge animations. Reactive properties expose score, time, moves
 * and flags to other code, while start, move and game-over data go out through the UniRx message
 * broker. After each settle the board is checked for any remaining group of at least
 * minSelectedTiles cells, and game over is set when none is left. Progress is saved as JSON on
 * pause, on quit and every SavePerMove moves, and StartLevel restores it when the save file is
 * kept.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering;

public class HexMatch : SingletonMono<HexMatch>
{
    private string _savePath;
    /// <summary>
    /// Built on first read and cached; every save, load and delete uses this one JSON file in the
    /// persistent data folder.
    /// </summary>
    protected string SavePath
    {
        get
        {
            if (string.IsNullOrEmpty(_savePath))
                _savePath = Application.persistentDataPath + Path.AltDirectorySeparatorChar + "saved.json";
            return _savePath;
        }
    }
    
    //game state
    public BoolReactiveProperty isPaused = new BoolReactiveProperty(false);
    /// <summary>
    /// Starts true until StartLevel's forced notify of false; the game-over subscription in Awake
    /// skips this starting value, so no game-over fires before a board exists.
    /// </summary>
    public BoolReactiveProperty isGameOver = new BoolReactiveProperty(true);
    public IntReactiveProperty score = new IntReactiveProperty(0);
    public IntReactiveProperty highscore = new IntReactiveProperty(0);
    public IntReactiveProperty moveCount = new IntReactiveProperty(0);
    public FloatReactiveProperty gameTime = new FloatReactiveProperty(0);
    public FloatReactiveProperty lastMoveTime = new FloatReactiveProperty(0);
    public ReactiveProperty<MoveData> move = new ReactiveProperty<MoveData>();
    
    //board settings
    public IntReactiveProperty boardSize = new IntReactiveProperty(3);
    /// <summary>
    /// Base of the logarithm in CheckLengthAndCollapse: with 2, a chain of 2 or 3 raises the colour
    /// index by one and a chain of 4 to 7 by two.
    /// </summary>
    public IntReactiveProperty pointSize = new IntReactiveProperty(2);
    public IntReactiveProperty spawnColor = new IntReactiveProperty(5);
    public IntReactiveProperty closedExtraPoint = new IntReactiveProperty(1);
    public SpawnStrategy SpawnColorStrategy = new SpawnStrategy();
    /// <summary>
    /// Smallest group a tap may collapse; IsGameFinished also uses it to decide whether any move is
    /// left.
    /// </summary>
    public IntReactiveProperty minSelectedTiles = new IntReactiveProperty(2);
    /// <summary>
    /// Screen height of one hex; Awake halves it into sideLength for every axial and screen
    /// conversion.
    /// </summary>
    public float hexTileHeight = 333;
    
    //game scene
    public Settings GameSettings;
    /// <summary>
    /// Parent of every spawned cell and bubble; RestartGame destroys all its children.
    /// </summary>
    public Transform rootObject;
    
    
    #region Private Members

    private float sideLength;

    /// <summary>
    /// Cleared while a selection is processed and animated; set again when a too-small group is
    /// rejected or when the animation sequence settles.
    /// </summary>
    private bool userInputEnabled;
    /// <summary>
    /// Filled by UpdateBunch in breadth-first order, so index 0 is the tapped cell.
    /// </summary>
    private List<HexCell> selectedCells = new List<HexCell>();
    private List<HexCell> allCells = new List<HexCell>();
    private List<Bubble> allBubbles = new List<Bubble>();
    private Color currentLineColor;
    private Vector2 mouseOffsetPos;

    private Vector2 levelDimensions;
    private Vector2 mid;
    private Vector2 botLeft;
    private Vector2 topRight;
    private float rad;

    /// <summary>
    /// Cells by their "grid{i}_{j}" name; the same key serves touch lookup, saving and loading, and
    /// positions trimmed off by the board circle have no entry.
    /// </summary>
    private Dictionary<string, HexCell> _cachedCells = new Dictionary<string, HexCell>(StringComparer.Ordinal);
    private IDisposable delayedCallback;
    /// <summary>
    /// True for three frames after each value of the concatenated state stream set up in Awake;
    /// Update skips time and input while it is set.
    /// </summary>
    private BoolReactiveProperty delayedInput = new BoolReactiveProperty(false);

    private float mergeDuration;
    private float destroyDuration;

    /// <summary>
    /// Pause state from before the app was backgrounded, so resuming restores it instead of always
    /// unpausing.
    /// </summary>
    private bool _savedPauseState;
    /// <summary>
    /// Highest number reached this game, taken through IndexToNumber; copied into the game result.
    /// </summary>
    private int _maxReached;
    /// <summary>
    /// Last maximum for which the ascension sound played; DropBubbles plays it only once
    /// _maxReached has moved past this value.
    /// </summary>
    private int _maxReachedSound;
    private int _maxChain;
    /// <summary>
    /// One instance reused for every game over and returned by GetLastGameResult, so holders of it
    /// see its values change.
    /// </summary>
    private GameResult _lastGameResult;
    
    #endregion
    
    
    #region Unity API

    protected override void Awake ()
    {
        base.Awake();
        
        // sideLength must be set before any grid or touch conversion, so it is computed first.
        sideLength = hexTileHeight * 0.5f;
        mergeDuration = GameSettings.MergeAnim.length;
        destroyDuration = GameSettings.DestroyAnim.length;
        // Subscribing emits the current value at once, so levelDimensions is ready for CreateGrid;
        // boardSize 3 gives a 5 by 5 offset grid.
        boardSize
            .Subscribe(v => levelDimensions = Vector2.one * (2 * v - 1))
            ;
        // Each new score above the best updates highscore and stores it under the same key read
        // just below.
        score
            .Subscribe(s =>
            {
                if (s > highscore.Value)
                {
                    highscore.Value = s;
                    PlayerPrefs.SetInt("meta_highScore", s);
                }
            });
        
        // Read after the subscription above; score is 0 at that point, so the loaded best is not
        // overwritten.
        highscore.Value = PlayerPrefs.GetInt("meta_highScore", 0);

        // Every value this stream emits, including the current one on subscribe, restarts a
        // three-frame window in which Update ignores time and touches.
        isGameOver.Concat(isPaused)
            .Subscribe(_ =>
            {
                delayedInput.Value = true;
                
                // Disposing the pending timer keeps only the newest window; otherwise an older
                // timer could clear the flag early.
                delayedCallback?.Dispose();
                delayedCallback = Observable.TimerFrame(3).Subscribe((x) =>  delayedInput.Value = false);
            })
            ;

        _lastGameResult = new GameResult();
        
        // Runs on every later change to true (not the starting value), including the debug action,
        // so the result and sound can be published more than once per game.
        isGameOver
            .SkipLatestValueOnSubscribe()
            .Where(s => s)
            .Subscribe(_ =>
            {
                // Values are copied at the moment game over fires, so the published result holds
                // the final score and time.
                _lastGameResult.Score = score.Value;
                _lastGameResult.GameTime = gameTime.Value;
                _lastGameResult.MaxReached = _maxReached;
                _lastGameResult.MaxChain = _maxChain;
                MessageBroker.Default.Publish(_lastGameResult);
                
                SingletonMono<SoundController>.Instance.PlaySound(GameSettings.GameOverSound, 1f);
             });
    }

    /// <summary>
    /// Saves when the app goes to the background, then forces pause so Update stops the clock; on
    /// resume the earlier pause state comes back.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Save();
            _savedPauseState = isPaused.Value;
            isPaused.Value = true;
        }
        else
        {
            isPaused.Value = _savedPauseState;
        }
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    /// <summary>
    /// Fills a fresh GameModel from the save file, if present, and applies it to the already-built
    /// board, so CreateGrid must have filled _cachedCells first. Returns false for an invalid or
    /// finished game or an unknown cell name, and StartLevel then starts a fresh game.
    /// </summary>
    private bool Load()
    {
        GameModel model = ScriptableObject.CreateInstance<GameModel>();
        if (File.Exists(SavePath))
        {
            string existingInput = File.ReadAllText(SavePath);
            JsonUtility.FromJsonOverwrite(existingInput, model);
        }

        // A missing file leaves the model at its defaults, so IsValid alone decides whether that
        // counts as loadable.
        if (!model.IsValid() || model.IsGameOver)
        {
            return false;
        }
        score.Value = model.Score;
        gameTime.Value = model.GameTime;
        moveCount.Value = model.Move;
        // Replaces the counters produced by Init in CreateGrid, so later colour picks continue
        // from the saved counts.
        SpawnColorStrategy.RestoreState(model.RandomState);
        
        int maxColor = 0;
        bool success = true;
        foreach (var hexData in model.HexList)
        {
            HexCell hexCell;
            // An unknown name stops the load; cells already coloured keep their loaded colour
            // until StartLevel rebuilds the board.
            if (!_cachedCells.TryGetValue(hexData.CellName, out hexCell))
            {
                success = false;
                break;
            }
            hexCell.SetColor(hexData.CellColor);
            if (maxColor < hexData.CellColor)
                maxColor = hexData.CellColor;
        }

        // Both trackers start at the highest loaded colour, so the ascension sound waits for a new
        // maximum.
        _maxReached = _maxReachedSound = HexHelper.IndexToNumber(maxColor);
        return success;
    }

    private void Save()
    {
        // _isBoardCreated is false during StartLevel, so a pause or quit in the middle of a build
        // does not write a half-built board.
        if (!_isBoardCreated)
        {
            Debug.LogError("board not ready to save");
            return;
        }

        GameModel model = ScriptableObject.CreateInstance<GameModel>();
        model.IsGameOver = isGameOver.Value;
        model.GameTime = gameTime.Value;
        model.Score = score.Value;
        model.Move = moveCount.Value;
        model.HexList = new List<HexData>();
        foreach (var hexCell in _cachedCells.Values)
        {
            // Names are rebuilt from the offset coordinate, matching the keys that Load looks up.
            model.HexList.Add(new HexData() {CellName = GetCellNameByOffset(hexCell.offsetCoordinate), CellColor = hexCell.colorIndex});
        }

        model.RandomState = SpawnColorStrategy.GetState();

        string output = JsonUtility.ToJson(model);
        File.WriteAllText(SavePath, output);
    }

    private void StartLevel ()
    {
        // Blocks Save until the new board and any loaded state are in place at the end of this
        // method.
        _isBoardCreated = false;
        CreateGrid();

        // (levelDimensions.x + 1) / 2 recovers boardSize: 5 gives 3 and a size of 750 * 1.62 =
        // 1215, while 7 gives 4 and (750 + 150) * 1.62 = 1458.
        float level = (levelDimensions.x + 1) / 2f;
        Camera.main.orthographicSize = (750 + (level - 3) * 150) * 1.62f;

        // Reset before Load, which overwrites them when a save is found; moveCount is not reset
        // here.
        score.Value = 0;
        gameTime.Value = 0;
        lastMoveTime.Value = 0;
        _maxChain = 0;
        
        GameStart message = new GameStart();
        message.NewGame = true;
        if (File.Exists(SavePath))
        {
            // A save that fails to load calls RestartGame(false), which deletes the file and
            // enters this method again, so the nested call builds a new game and this call stops.
            if (Load())
            {
                message.NewGame = false;
            }
            else
            {
                RestartGame(false);
                return;
            }
        }

        if (message.NewGame && moveCount.Value > 0) // игра начнется, только если на пред. была зафакапленная партия, иначе эта первая
            SessionHelper.NewGame();
        
        message.Session = SessionHelper.Session;
        
        // Forced so subscribers are notified even when the value is already false, which also
        // restarts the input delay set up in Awake.
        isGameOver.SetValueAndForceNotify(false);
        userInputEnabled = true;
        MessageBroker.Default.Publish(message);
        _isBoardCreated = true;
    }

    /// <summary>
    /// Euclidean distance test that includes the edge.
    /// </summary>
    private static bool IsInsideCircle (float x, float y, Vector2 mid, float size)
    {
        var dist = Mathf.Sqrt (Mathf.Pow (x - mid.x, 2) + Mathf.Pow (y - mid.y, 2));
        return dist <= size;
    }

    /// <summary>
    /// Builds a cell and a bubble for each offset position whose screen centre lies within rad of
    /// the grid centre, and colours each one from SpawnColorStrategy. Expects allCells and
    /// allBubbles to be empty, as RestartGame leaves them.
    /// </summary>
    private void CreateGrid ()
    {
        _cachedCells.Clear();
        
        GameObject obj;
        Vector2 point0 = new Vector2 ();
        Vector2 point = new Vector2 ();

        // Centre offset of the grid; a 5 by 5 grid gives (2, 2).
        Vector2 middleOffset = new Vector2((levelDimensions.x - 1) * 0.5f, (levelDimensions.y - 1) * 0.5f);
        point0 = HexHelper.offsetToAxial(new Vector2(0, middleOffset.y));
        botLeft = HexHelper.axialToScreen(point0, sideLength);
        
        point0 = HexHelper.offsetToAxial(new Vector2(levelDimensions.x - 1, middleOffset.y));
        topRight = HexHelper.axialToScreen(point0, sideLength);
        
        // Half the vertical screen distance between the two edge cells at the middle index,
        // rounded up; positions farther than this from mid are skipped, trimming the square grid
        // to a round board.
        rad = Mathf.Ceil((topRight.y - botLeft.y) / 2);

        point0 = HexHelper.offsetToAxial(middleOffset);
        mid = HexHelper.axialToScreen(point0, sideLength);
        
        // Spawns draw from indices 0 to spawnColor, the same indices the counters cover.
        SpawnColorStrategy.Init(spawnColor.Value + 1, spawnColor.Value);
        
        int maxStart = 0;
        for (int i = 0; i < levelDimensions.y; i++) {
            for (int j = 0; j < levelDimensions.x; j++) {

                point0.x = i;
                point0.y = j;
                point0 = HexHelper.offsetToAxial (point0);
                point = HexHelper.axialToScreen (point0, sideLength);

                if (!IsInsideCircle (point.x, point.y, mid, rad)) {
                    continue;
                }

                // Shifted by mid so the centre cell sits at rootObject's origin; FindCubicHexTile
                // adds mid back for touches.
                point -= mid;

                obj = Instantiate (GameSettings.HexCellPrefab, rootObject);
                obj.transform.localPosition = point;

                Vector2 offsetPoint = new Vector2 (i, j);
                // The name doubles as the _cachedCells key; Dictionary.Add throws on a repeated
                // key, which the cleared cache and the unique i, j pairs rule out.
                obj.name = GetCellNameByOffset (offsetPoint);

                var hc = obj.GetComponent<HexCell> ();
                hc.axialCoordinate = point0;
                hc.offsetCoordinate = offsetPoint;
                allCells.Add (hc);
                _cachedCells.Add(obj.name, hc);

                obj = Instantiate (GameSettings.BubblePrefab, rootObject);
                obj.transform.localPosition = point;
                var bubble = obj.GetComponent<Bubble>();
                bubble.name = "bubble" + i + "_" + j;
                allBubbles.Add (bubble);

                hc.setContainingBubble (bubble);
                bubble.hexCell = hc;
                
                // maxStart tracks the highest spawned index, so _maxReached starts at the board's
                // best colour.
                int rand = SpawnColorStrategy.GetRandomColor();
                if (maxStart < rand)
                    maxStart = rand;
                
                hc.SetColor(rand);
            }
        }
        _maxReached = HexHelper.IndexToNumber(maxStart);
        _maxReachedSound = _maxReached;
    }

    protected void Update ()
    {
        // Game over, pause and the three-frame input delay stop both the clock and input; a busy
        // board stops only input.
        if (isGameOver.Value || isPaused.Value || delayedInput.Value)
            return;
        
        gameTime.Value += Time.unscaledDeltaTime;
        
        if (!userInputEnabled)
            return;

        // Only a first touch that has just ended triggers a selection.
        if (InputHelper.TouchCount > 0)
        {
            if (InputHelper.GetTouch (0).phase == TouchPhase.Ended)
            {
                FindBubbleBunch ();
            }
        }
    }

    /// <summary>
    /// Maps the touch to offset coordinates and ignores it when it falls outside the grid bounds or
    /// on a position trimmed off by the circle.
    /// </summary>
    private void FindBubbleBunch ()
    {
        mouseOffsetPos = HexHelper.axialToOffset (FindCubicHexTile ());
        if (!ValidIndexes (mouseOffsetPos.x, mouseOffsetPos.y)) {
            return;
        }
        var hc = GetCellFromOffset (mouseOffsetPos);

        if (hc == null) {
            return;
        }

        UpdateBunch (hc);
    }

    private HexCell GetCellFromOffset (Vector2 offsetPoint)
    {
        _cachedCells.TryGetValue(GetCellNameByOffset(offsetPoint), out var result);
        return result;
    }

    /// <summary>
    /// Whole-number floats format without decimals, so (2, 3) gives "grid2_3", matching the names
    /// set in CreateGrid.
    /// </summary>
    private static string GetCellNameByOffset (Vector2 offsetPoint) {
        return "grid" + offsetPoint.x + "_" + offsetPoint.y;
    }

    /// <summary>
    /// Flood-fills from the tapped cell over neighbours with the same bubble colour, using the
    /// highlight as the visited mark, and records each cell's step distance and parent. Assumes
    /// every range is 0 beforehand, as the settle callback in DropBubbles leaves it. Then disables
    /// input, redraws the highlight and hands over to CheckLengthAndCollapse.
    /// </summary>
    private void UpdateBunch (HexCell hc)
    {
        ResetAllCells ();
        selectedCells.Clear ();

        selectedCells.Add (hc);
        currentLineColor = hc.containedBubble.GetBubbleColor ();
        hc.highLightBase ();

        //BFS
        Vector2 p0;
        Vector2 p0Offset;
        HexCell p0Cell;

        // Items are read from index 0 and removed after their neighbours are added, giving
        // breadth-first order and range equal to the step distance from the tapped cell.
        var queue = new List<Vector2> ();
        queue.Add (hc.axialCoordinate);

        while (queue.Count > 0)
        {
            p0 = queue[0];
            var pCell = GetCellFromOffset(HexHelper.axialToOffset(p0));
            List<Vector2> neighbours = HexHelper.getNeighbors (p0);

            var neighbourCells = neighbours
                .Select((ap) => GetCellFromOffset(HexHelper.axialToOffset(ap)))
                .Where((cell) => 
                    cell != null 
                    && !cell.isHighlighted 
                    && cell.containedBubble.GetBubbleColor() == currentLineColor)
                .ToList();
            
            foreach (var neighbourCell in neighbourCells)
            {
                // A neighbour's range is one more than that of the cell it was reached from: cells
                // next to the tap get 1, their neighbours 2.
                neighbourCell.range = pCell.range + 1;
                neighbourCell.parent = pCell;
                // Highlighting here marks the cell as visited, so the filter above will not add it
                // again.
                neighbourCell.highLightBase();
                selectedCells.Add (neighbourCell);
                queue.Add (neighbourCell.axialCoordinate);
            }

            p0 = queue[0];
            p0Offset = HexHelper.axialToOffset (p0);
            p0Cell = GetCellFromOffset (p0Offset);

            if (!p0Cell.isHighlighted) {
                Debug.Log ("any escapee??", p0Cell);
                if (p0Cell.containedBubble.GetBubbleColor () == currentLineColor) {
                    selectedCells.Add (p0Cell);
                    p0Cell.highLightBase ();
                }
            }

            // Removes the cell just expanded, which is the first match in the list.
            queue.Remove (p0);
        }
        
        userInputEnabled = false;
        RepaintCells ();
        CheckLengthAndCollapse ();
    }

    private void RepaintCells() {
        ResetAllCells ();
        
        for (int i = 0; i < selectedCells.Count; i++) {
            var selectedCell = selectedCells [i];
            selectedCell.highLightBase ();
        }
    }

    /// <summary>
    /// Rejects groups smaller than minSelectedTiles and re-enables input; otherwise marks the group
    /// dirty, scores it and starts DropBubbles.
    /// </summary>
    private void CheckLengthAndCollapse ()
    {
        if (selectedCells.Count < minSelectedTiles.Value)
        {
            ResetAllCells ();
            userInputEnabled = true;
            return;
        }
        
        userInputEnabled = false;
        // Index 0 is the tapped cell, which takes the merged result.
        HexCell last = selectedCells [0];
        for (int i = 0; i < selectedCells.Count; i++)
        {
            HexCell selectedCell = selectedCells [i];
            selectedCell.containedBubble.isDirty = true;
        }

        // The colour index is the position of the bubble's colour in Settings.Colors, or -1 if it
        // is absent.
        int prevIndex = GameSettings.Colors.FindIndex(c => c == last.containedBubble.GetBubbleColor());
        int countOfSame = selectedCells.Count;
        
        int nextIndex = prevIndex;
        // Steps are floor(log base pointSize of the chain length): with pointSize 2, 3 cells add
        // 1, 4 add 2 and 8 add 3, and a chain shorter than pointSize adds 0.
        nextIndex += Mathf.FloorToInt (Mathf.Log (countOfSame, pointSize.Value));

        // Score is 2^(prevIndex + 1) * chain length * steps; index 1 with 4 cells and 2 steps
        // gives 4 * 4 * 2 = 32.
        int scoreToAdd = Mathf.RoundToInt(Mathf.Pow(2, prevIndex + 1) * countOfSame * (nextIndex - prevIndex));

        var moveD = new MoveData();
        moveD.Previous = HexHelper.IndexToNumber(prevIndex);
        moveD.Next = HexHelper.IndexToNumber(nextIndex);
        moveD.ScoreGained = scoreToAdd;
        moveD.ChainLength = countOfSame;
        // Forced so that listeners fire on every move.
        move.SetValueAndForceNotify(moveD);

        if (_maxReached < moveD.Next)
            _maxReached = moveD.Next;
        if (_maxChain < moveD.ChainLength)
            _maxChain = moveD.ChainLength;
        
        score.Value += scoreToAdd;
        last.newColorIndex = nextIndex;
        
        DropBubbles ();
    }

    /// <summary>
    /// Schedules the merge on one DOTween sequence: group cells fire in waves from the farthest
    /// range toward the tapped cell, followed by sounds, the create trigger and OnSettleComplete.
    /// </summary>
    private void DropBubbles ()
    {
        lastMoveTime.Value = gameTime.Value;
        moveCount.Value++;

        //LOGIC SIDE

        SpawnColorStrategy.InitStep(allCells);
        
        Bubble bubble;
        
        // Cells outside the group keep range 0, so this is the group's greatest step distance.
        int maxRange = allCells.Max(c => c.range);
        Sequence seq = DOTween.Sequence();
        for (int i = 0; i < allCells.Count; i++) {
            HexCell hc = allCells [i];
            bubble = hc.containedBubble;

            if (!bubble.isDirty)
                continue;
            
            // bubble is declared outside the loop, so each callback needs its own copy or every
            // callback would see the last bubble.
            Bubble callbackCopy = bubble;
            // Delay in merge lengths: with maxRange 2, range 2 fires at 0, range 1 at one
            // mergeDuration and the tapped cell at two.
            float targetTime = maxRange - hc.range;
            
            // Only the tapped cell, at range 0, gets the destroy trigger; every other group cell
            // gets the merge trigger.
            if (hc.range == 0) {
                seq.InsertCallback(targetTime * mergeDuration, () => callbackCopy.animationController.SetTrigger("isDestroying"));
            } else {
                seq.InsertCallback(targetTime * mergeDuration, () => callbackCopy.animationController.SetTrigger("isMerge"));
            }
        }
        
        // One merge sound per wave before the last, each PitchStep higher; maxRange 3 and
        // PitchStep 0.1 give pitches 1, 1.1 and 1.2 at 0, 1 and 2 mergeDurations.
        for (int i = maxRange; i > 0; i--)
        {
            float seqTime = (maxRange - i)  * mergeDuration;
            float pitch = 1 + (maxRange - i) * GameSettings.PitchStep;
            seq.InsertCallback(seqTime, () =>
            {
                SingletonMono<SoundController>.Instance.PlaySound(GameSettings.MergeSound, pitch);
            });
        }
        
        if (_maxReached > _maxReachedSound)
        {
            seq.InsertCallback(maxRange * mergeDuration, () =>
            {
                SingletonMono<SoundController>.Instance.PlaySound(GameSettings.AscensionSound, 1f);
            });
            // Raised at once so the same maximum does not play the sound again.
            _maxReachedSound = _maxReached;
        }
        
        seq.InsertCallback(maxRange * mergeDuration, () =>
        {
            SingletonMono<SoundController>.Instance.PlaySound(GameSettings.MergeCompleteSound, 0.85f);
        });

        // One merge length after the tapped cell's trigger.
        float afterDestroy = (maxRange + 1) * mergeDuration;
        seq.InsertCallback(afterDestroy, () =>
        {
            foreach (HexCell hexCell in allCells)
            {
                if (hexCell.containedBubble.isDirty)
                {
                    // Group cells other than the tapped one get the create trigger; then every
                    // cell's dirty flag, range and parent are cleared, which UpdateBunch relies
                    // on.
                    if (hexCell.range != 0)
                    {
                        hexCell.containedBubble.animationController.SetTrigger("isCreating");
                    }
                }
                hexCell.containedBubble.isDirty = false;
                hexCell.range = 0;
                hexCell.parent = null;
            }
        });
        
        // Input returns only after the destroy clip has also had time to play.
        seq.InsertCallback(afterDestroy + destroyDuration, OnSettleComplete);
        
        // Runs now, before any sequence callback, clearing the highlights while the animation
        // plays.
        ResetAllCells();
    }

    private void OnSettleComplete()
    {
        userInputEnabled = true;
        if (IsGameFinished())
        {
            isGameOver.Value = true;
        }

        // SavePerMove 5 saves after moves 5, 10 and 15; zero or less turns autosave off.
        if (GameSettings.SavePerMove > 0 && moveCount.Value % GameSettings.SavePerMove == 0)
            Save();
    }

    /// <summary>
    /// Flood-fills one same-coloured group at a time, starting from the first unvisited cell, and
    /// returns false as soon as a group reaches minSelectedTiles. Returns true only when every cell
    /// has been visited in smaller groups, including when there are no cells. The ContextMenu
    /// attribute lets it run from the inspector.
    /// </summary>
    [ContextMenu("Is Finished")]
    private bool IsGameFinished() {
        List<Vector2> visitedCells = new List<Vector2>();
        Queue<HexCell> toVisit = new Queue<HexCell>();
        while (visitedCells.Count < allCells.Count) {

            int count = 0;
            HexCell start = allCells.Find(c => !visitedCells.Contains(c.axialCoordinate));
            var color = start.containedBubble.GetBubbleColor();
            toVisit.Enqueue(start);

            while (toVisit.Count > 0) {
                var hc = toVisit.Dequeue();

                // Cells of another colour are skipped without being marked visited, so a later
                // pass can start a group from them.
                if (visitedCells.Contains(hc.axialCoordinate) || hc.containedBubble.GetBubbleColor() != color) {
                    continue;
                }
                
                count++;
                
                if (count >= minSelectedTiles.Value) {
                    return false;
                }
                
                visitedCells.Add(hc.axialCoordinate);
                var foundNeighbours = HexHelper.getNeighbors(hc.axialCoordinate).Where(n => !visitedCells.Contains(n));
                foreach (var neighbour in foundNeighbours) {
                    HexCell neighbourCell = allCells.Find(c => c.axialCoordinate == neighbour);
                    if (neighbourCell != null)
                        toVisit.Enqueue(neighbourCell);
                }
            }
        }

        return true;
    }

    #endregion


    private void ResetAllCells () {
        foreach (var c in allCells) {
            c.reset();
        }
    }

    /// <summary>
    /// Converts the first touch to world space and adds mid back, undoing the shift applied to
    /// cells in CreateGrid, before turning it into axial coordinates.
    /// </summary>
    private Vector2 FindCubicHexTile ()
    {
        Vector3 pos = InputHelper.GetTouch (0).position;
        pos = Camera.main.ScreenToWorldPoint (pos);
        pos += new Vector3 (mid.x, mid.y);
        return HexHelper.screenToAxial (pos, sideLength);
    }

    private bool ValidIndexes (float iVal, float jVal) {
        // i is checked against the height and j against the width, matching the loop order in
        // CreateGrid.
        if (iVal < 0 || jVal < 0 || iVal >= levelDimensions.y || jVal >= levelDimensions.x) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// False while StartLevel rebuilds the board; Save refuses to write until it turns true.
    /// </summary>
    private bool _isBoardCreated;

    /// <summary>
    /// Destroy is deferred to the end of the frame, so old objects linger briefly while the new
    /// board is built; passing false deletes the save so that StartLevel starts a new game.
    /// </summary>
    public void RestartGame(bool loadSaved)
    {
        for (int c = rootObject.childCount - 1; c >= 0; c--) {
            Transform hc = rootObject.GetChild(c);
            Destroy(hc.gameObject);
        }

        allBubbles.Clear();
        allCells.Clear();
        selectedCells.Clear();
        if (!loadSaved)
            File.Delete(SavePath);
        StartLevel();
    }

    /// <summary>
    /// Returns the shared instance filled at each game over, not a copy.
    /// </summary>
    public GameResult GetLastGameResult() => _lastGameResult;
    
    /// <summary>
    /// Published through the move property for each accepted group; Previous and Next are
    /// IndexToNumber values of the old and new colour index.
    /// </summary>
    public class MoveData
    {
        public int ChainLength;
        public int Previous;
        public int Next;
        public int ScoreGained;
    }

    /// <summary>
    /// Published at the end of StartLevel; NewGame is false only when a save was loaded.
    /// </summary>
    public class GameStart
    {
        public int Session;
        public bool NewGame;
    }
     
    /// <summary>
    /// Filled and published each time isGameOver turns true.
    /// </summary>
    public class GameResult
    {
        public int Score;
        public int MaxReached;
        public int MaxChain;
        public float GameTime;
    }
}
