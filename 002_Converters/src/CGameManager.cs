using UnityEngine;

/// <summary>
/// The start of the program, in the Main scene: creates the game that gameRulesType names and steps
/// it frame by frame through its phases until it is shut down.
/// </summary>
public class CGameManager : MonoBehaviour
{
    public enum GAME_RULES_TYPE
    {
        ClosestToPin,
        LongDrive,
        Bullseye,
        BagMapping
    }

    private enum PHASE
    {
        WAIT_FOR_START,
        PREPARE_TEE,
        MOVE_TEE,
        TAKE_SHOT,
        WATCH_SHOT,
        GAME_OVER
    }

    public static CGameManager instance;

    public GAME_RULES_TYPE gameRulesType = GAME_RULES_TYPE.BagMapping;
    public float watchBallTimeSeconds = 3f;
    public float winnerScreenTimeSeconds = 5f;

    private BaseGameBehaviour _game;
    private PHASE _phase;

    public BaseGameBehaviour Game
    {
        get { return _game; }
    }

    /// <summary>
    /// True while the game waits for the player's shot.
    /// </summary>
    public bool IsTakingShot
    {
        get { return _game != null && _phase == PHASE.TAKE_SHOT; }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    void Start()
    {
        CManagerTrackedGameObjects.instance.FindGameObject("PauseButton").GetComponent<UIEventListener>().onClick = go => RequestExitGame();
        StartGame();
    }

    private void StartGame()
    {
        switch (gameRulesType)
        {
            case GAME_RULES_TYPE.ClosestToPin:
                _game = new ClosestToPinGameType(watchBallTimeSeconds, winnerScreenTimeSeconds);
                break;
            case GAME_RULES_TYPE.LongDrive:
                _game = new LongDriveGameType(watchBallTimeSeconds, winnerScreenTimeSeconds);
                break;
            case GAME_RULES_TYPE.Bullseye:
                _game = new TargetPracticeGameType(watchBallTimeSeconds, winnerScreenTimeSeconds);
                break;
            default:
                _game = new BagMappingGameType(watchBallTimeSeconds);
                break;
        }
        _phase = PHASE.WAIT_FOR_START;
    }

    void Update()
    {
        var game = _game;
        if (game == null)
            return;

        game.Update();
        if (game != _game)
            return;

        // A new or repeat game chosen in the exit panel during play ends this one at once.
        if ((game.IsPlayAgain || game.IsNewGame) && _phase != PHASE.WAIT_FOR_START)
            _phase = PHASE.GAME_OVER;

        switch (_phase)
        {
            case PHASE.WAIT_FOR_START:
                if (game.IsReadyForGameStart)
                {
                    game.SetUp();
                    _phase = PHASE.PREPARE_TEE;
                }
                break;
            case PHASE.PREPARE_TEE:
                game.PrepareTee();
                _phase = PHASE.MOVE_TEE;
                break;
            case PHASE.MOVE_TEE:
                if (game.MoveTee())
                    _phase = PHASE.TAKE_SHOT;
                break;
            case PHASE.TAKE_SHOT:
                if (game.TakeShot())
                    _phase = PHASE.WATCH_SHOT;
                break;
            case PHASE.WATCH_SHOT:
                if (game.WatchShot())
                {
                    game.PostShot();
                    if (game.IsGameOver)
                    {
                        _phase = PHASE.GAME_OVER;
                    }
                    else
                    {
                        game.SetNextTurn();
                        _phase = PHASE.PREPARE_TEE;
                    }
                }
                break;
            case PHASE.GAME_OVER:
                if (game.GameOver() && game == _game)
                {
                    bool isNewGame = game.IsNewGame;
                    game.ResetGame();
                    if (isNewGame)
                    {
                        // A new game starts over from the game's settings.
                        game.ShutDownCleanUp();
                        StartGame();
                    }
                    else
                    {
                        _phase = PHASE.PREPARE_TEE;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The pause button's exit: the game offers its exit choices.
    /// </summary>
    public void RequestExitGame()
    {
        if (_game != null)
            _game.RequestExitGame();
    }

    /// <summary>
    /// Ends the game and cleans up after it. There is no menu scene to return to here, so the range
    /// then waits with no game either way.
    /// </summary>
    public void RequestShutdown(bool returnToMenu)
    {
        if (_game == null)
            return;
        var game = _game;
        _game = null;
        game.ShutDownCleanUp();
    }
}
