using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every game: the range's objects, the players with their turns and rounds (both counted
/// from 1), the balls, the watch timers and the activity of a signed-in player. CGameManager steps
/// a game through its phases: SetUp once it is ready, then each turn PrepareTee, MoveTee, TakeShot,
/// WatchShot and PostShot, then SetNextTurn or, once SetGameOver was called, GameOver and ResetGame.
/// </summary>
public abstract class BaseGameBehaviour
{
    public enum GAME_TYPE
    {
        SINGLE_PLAYER,
        MULTI_PLAYER
    }

    private const float UnitsToYards = 1.09361f;

    protected CKitchenTimer ktWatchBall = new CKitchenTimer(3f);
    protected CKitchenTimer ktWatchWinnerScreen = new CKitchenTimer(5f);
    protected CKitchenTimer KTWatchNextUp = new CKitchenTimer(2f);

    protected GameObject uiDialsHUD;
    protected GameObject uiClubSelect;
    protected GameObject pin;
    protected GameObject tee;
    protected CBall currentBall;
    protected bool ballHasLanded;
    protected bool isReplay;
    protected bool isReplayAvailable;
    protected bool ignoreBallLand;
    protected bool allRoundsComplete;
    protected Data.Activity activity;
    protected GameExitPanelView _gameExitPanel;
    protected UI_PillPanel uiPillPanel;
    protected CGolfCamera golfCameraManager;
    protected CGolfCamera.CAMERA_BEHAVIOR _cameraBehaviour;
    protected GAME_TYPE gamePlayersType;
    protected uint iPlayerTurn = 1;
    protected uint prevPlayerTurn = 1;
    protected uint iCurrentRound = 1;
    protected uint totalRoundsToPlay = 1;
    protected List<CPlayer> players = new List<CPlayer>();

    private readonly List<CBall> _prevBalls = new List<CBall>();

    protected BaseGameBehaviour()
    {
        var trackedObjects = CManagerTrackedGameObjects.instance;
        uiDialsHUD = trackedObjects.FindGameObject("UI_DialsHUD");
        uiClubSelect = trackedObjects.FindGameObject("UI_ClubSelect");
        pin = trackedObjects.FindGameObject("Pin");
        tee = trackedObjects.FindGameObject("Tee");
        _gameExitPanel = trackedObjects.FindGameObject("GameExitPanel").GetComponent<GameExitPanelView>();
        uiPillPanel = trackedObjects.FindGameObject("UI_PillPanel").GetComponent<UI_PillPanel>();
        golfCameraManager = trackedObjects.FindGameObject("GolfCamera").GetComponent<CGolfCamera>();
        _cameraBehaviour = DefaultCameraBehavior;
        golfCameraManager.SetCameraBehavior(_cameraBehaviour);
    }

    #region Game phases

    public abstract bool IsReadyForGameStart { get; }
    public bool IsGameOver { get; private set; }
    public virtual bool IsPlayAgain { get; protected set; }
    public virtual bool IsNewGame { get; protected set; }

    public virtual bool IsSinglePlayer
    {
        get { return players.Count < 2; }
    }

    protected virtual CGolfCamera.CAMERA_BEHAVIOR DefaultCameraBehavior
    {
        get { return CGolfCamera.CAMERA_BEHAVIOR.CAMERA_FOLLOW_BEHIND_BALL; }
    }

    /// <summary>
    /// A single player: the signed-in user, with the activity that records the game, or Player1.
    /// </summary>
    public virtual void SetUp()
    {
        gamePlayersType = GAME_TYPE.SINGLE_PLAYER;
        bool isLefty = ApplicationDataManager.instance.GetPlayerHandednessIsLefty();
        if (LoginManager.IsUserLoggedIn)
        {
            AddPlayerToGame(LoginManager.UserData.Id.ToString(), LoginManager.UserData.FirstName + " " + LoginManager.UserData.LastName, isLefty);
            if (activity == null)
            {
                StartActivity();
            }
        }
        else
        {
            AddPlayerToGame("ID1234", "Player1", isLefty);
        }
    }

    public abstract bool PrepareTee();

    public virtual bool MoveTee()
    {
        return true;
    }

    public abstract bool TakeShot();

    /// <summary>
    /// True once the ball's simulation is complete and ProcessWatchShot_IsSimulationComplete says
    /// the watching is over.
    /// </summary>
    public virtual bool WatchShot()
    {
        ballHasLanded = CSimulationManager.instance.ballHasLanded;
        ProcessWatchShot_Common();
        if (!CSimulationManager.instance.isSimulationComplete)
        {
            if (!ballHasLanded)
            {
                ProcessWatchShot_BallIsMidFlight();
            }
            return false;
        }
        return ProcessWatchShot_IsSimulationComplete();
    }

    public abstract bool PostShot();
    public abstract bool SetNextTurn();
    public abstract bool GameOver();
    public abstract void RequestExitGame();

    public virtual void ResetGame()
    {
        ClearAllBalls();
        CSimulationManager.instance.ResetScene();
        ResetGameOver();
        isReplay = false;
        IsPlayAgain = false;
        IsNewGame = false;
    }

    public virtual void ShutDownCleanUp()
    {
        ClearAllBalls();
        FinishActivity();
        CSimulationManager.instance.ResetScene();
        uiDialsHUD.SetActive(false);
        uiClubSelect.SetActive(false);
        uiPillPanel.Display(false);
        _gameExitPanel.gameObject.SetActive(false);
    }

    public virtual void Update()
    {
    }

    #endregion

    #region Watching the shot

    protected virtual void ProcessWatchShot_Common()
    {
    }

    protected virtual void ProcessWatchShot_BallIsMidFlight()
    {
        golfCameraManager.SetCameraBehavior(_cameraBehaviour);
    }

    /// <summary>
    /// Waits out the watch-ball time, then resets the timer for the next shot.
    /// </summary>
    protected virtual bool ProcessWatchShot_IsSimulationComplete()
    {
        ktWatchBall.UpdateDeltaTime();
        if (ktWatchBall.isDone)
        {
            ktWatchBall.Reset();
            return true;
        }
        return false;
    }

    #endregion

    #region Helpers

    public virtual void ChangeCameraMode(CGolfCamera.CAMERA_BEHAVIOR camMode, bool isIgnoreBallLand)
    {
        ignoreBallLand = isIgnoreBallLand;
        _cameraBehaviour = camMode;
        golfCameraManager.SetCameraBehavior(camMode);
    }

    /// <summary>
    /// The tracer colour of a club: its place in the bag.
    /// </summary>
    public virtual int GetClubColorIndex(string clubName)
    {
        return Array.IndexOf(Club.Names, clubName);
    }

    protected virtual void ShowBallMarker()
    {
    }

    protected void CleanUpReplay()
    {
        isReplay = false;
    }

    protected void SetGameOver()
    {
        IsGameOver = true;
    }

    protected void ResetGameOver()
    {
        IsGameOver = false;
    }

    /// <summary>
    /// Keeps the current ball on the range as a played ball; it stays the current one until the
    /// next ball is teed up.
    /// </summary>
    protected void AddCurrentBallToPrevBalls()
    {
        if (!_prevBalls.Contains(currentBall))
        {
            _prevBalls.Add(currentBall);
        }
    }

    protected void ClearAllBalls()
    {
        foreach (var ball in _prevBalls)
        {
            UnityEngine.Object.Destroy(ball.gameObject);
        }
        _prevBalls.Clear();
        if (currentBall != null)
        {
            UnityEngine.Object.Destroy(currentBall.gameObject);
            currentBall = null;
        }
    }

    protected void CreateNewBall()
    {
        currentBall = CSimulationManager.instance.GetNewBall();
        golfCameraManager.SetTarget(currentBall.gameObject);
    }

    public virtual void StartActivity()
    {
        if (LoginManager.IsUserLoggedIn)
        {
            activity = SessionAndActivityManager.Instance.StartActivity();
        }
    }

    protected void FinishActivity()
    {
        if (activity != null)
        {
            SessionAndActivityManager.Instance.CloseActivity();
            activity = null;
        }
    }

    protected void ShutDownRequest()
    {
        CGameManager.instance.RequestShutdown(true);
    }

    protected void AddPlayerToGame(string id, string name, bool isLefty)
    {
        players.Add(new CPlayer { playerId = id, playerName = name, isLHanded = isLefty });
    }

    /// <summary>
    /// The ball's place from the tee in yards: x across the range (right positive), y down it.
    /// </summary>
    protected Vector2 GetRelativeBallPos(Vector3 ballPosition, Vector3 teePosition)
    {
        return new Vector2((ballPosition.x - teePosition.x) * UnitsToYards, (ballPosition.z - teePosition.z) * UnitsToYards);
    }

    #endregion
}
