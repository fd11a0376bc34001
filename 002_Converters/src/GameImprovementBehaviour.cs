/*
 * Runs a target-by-target practice game on top of BaseGameBehaviour, leaving game-specific
 * drawing, scoring and setup to abstract members that subclasses supply. Progress is a point
 * (target) index plus a shot index within that point. WatchShot reports each finished shot, and a
 * derived game is expected to call ShowBallHitResult to advance these counters. When a point or
 * the whole game ends, ShowBallHitResult queues a popup that Update plays after a delay. MoveTee
 * holds the tee until NextPoint, RedoPoint or RedoShot sets the ready flag. The exit popup's
 * buttons all pass through FinishGame, which drops pending popups and settles the activity before
 * exiting, reopening settings or restarting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

public abstract class GameImprovementBehaviour
    : BaseGameBehaviour,
      IGameImprovementGameType
{
    #region Constants ------------------------------------------------------------------------------
    protected const int NextPointIndex = 2;

    /// <summary>
    /// StartGameplay sets currentPoint to -1 and NextPoint increments it at once, so the first
    /// target is index 0.
    /// </summary>
    private const int InitialTargetIndex = -1;
    /// <summary>
    /// Shots are counted from 1, so the last shot of a point is reached when currentShot equals
    /// maxShotsPerPoint.
    /// </summary>
    private const int InitialShotIndex = 1;
    /// <summary>
    /// Seconds, since ProcessDelayedJobs subtracts Time.deltaTime from each job's delay.
    /// </summary>
    private const float NextPointPopUpDelay = 5.0f;
    #endregion

    #region Members --------------------------------------------------------------------------------
    /// <summary>
    /// Set only by ShowBallHitResult on the last shot of the last target; PostShot and FinishGame
    /// read it.
    /// </summary>
    bool _isGameCompleted;
    /// <summary>
    /// MoveTee returns this flag, so the tee waits while a next-target popup is pending.
    /// </summary>
    bool _isReadyForShot;
    /// <summary>
    /// Set by FinishGame only after a completed game, and consumed by GameOver.
    /// </summary>
    bool _isNewGameRequested;

    protected bool isCurrentPointCompleted;
    protected bool setupCompleted;
    protected int currentPoint;
    protected int currentShot;
    protected int maxShotsPerPoint;
    protected int maxBestShotsSelected;
    protected Data.Activity subActivity;

    /// <summary>
    /// Jobs run one at a time in FIFO order, so their delays add up instead of overlapping.
    /// </summary>
    Queue<DelayedJob> _delayedJobs;
    DelayedJob _currentDelayedJob;
    /// <summary>
    /// WatchShot is polled repeatedly, and this guard keeps ShotDone to one call per shot until
    /// PostShot clears it.
    /// </summary>
    bool _isHitResultDisplayed;
    #endregion

    #region IGameImprovementGameType API implementation --------------------------------------------
    protected abstract void ShotStarted();
    protected abstract void ShotDone(Vector3 ballPosition);
    protected abstract void AddShotToCurrentTarget(Vector3 ballPosition);

    public abstract void ShowSettings();
    public abstract JSONObject GetSavedSetup();
    public abstract void ClearSavedSetup();
    #endregion

    #region Game specific implementation API -------------------------------------------------------
    protected abstract bool IsCurrentTargetTheLastOne { get; }
    protected abstract string NewGameButtonName { get; }
    protected abstract string RestartGameButtonName { get; }
    
    protected abstract void SaveCurrentSetupsToPlayerPrefs();
    protected abstract void ShowFinalResult();

    protected abstract void ShowNextTargetPopup();

    protected abstract void StartSubActivity();
    protected abstract void FinishSubActivity();

    protected abstract void CleanupPrevPoint();
    protected abstract void SetupNextPoint();
    
    protected abstract void SetClub();
    protected abstract void UpdateHUDPanel();
    protected abstract void UpdateTargetInfoPanel();
    #endregion

    #region Constructor ----------------------------------------------------------------------------
    public GameImprovementBehaviour(float timeWatchBall)
    {
        // wind ui object
        CManagerTrackedGameObjects.instance.FindGameObject("WindUI").SetActive(false);

        _delayedJobs = new Queue<DelayedJob>();
        // replace the watch ball time with the new range time
        ktWatchBall.OverideTimerToWaitValue(timeWatchBall);

        // show these panels
        uiDialsHUD.SetActive(true);
        uiClubSelect.SetActive(true);

        // set pin display
        PinManager pinManager = pin.GetComponent<PinManager>();
        // Only when the pin carries a PinManager: the pin, green and rings are hidden and the yard
        // markers are shown instead.
        if (pinManager != null)
        {
            pinManager.pinAndFlag.SetActive(false);
            pinManager.theGreen.SetActive(false);
            pinManager.targetRings.SetActive(false);

            pinManager.yardMarkers.SetActive(true);
            pinManager.SetToggleToMarkers();
        }

        // turn the pause button on
        CManagerTrackedGameObjects.instance.FindGameObject("PauseButton").gameObject.SetActive(true);

        // hide future courses UI
        CManagerTrackedGameObjects.instance.FindGameObject("Panel_UI_ChallengesLBandExit").gameObject.SetActive(false);
    }
    #endregion

    #region Base class mehod implementation --------------------------------------------------------
    public override bool PrepareTee()
    {
        // Each turn takes a fresh ball from the simulation and clears the landed flag before the
        // camera is retargeted to it.
        currentBall = CSimulationManager.instance.GetNewBall();
        ballHasLanded = false;

        // tell the camera who the target is
        golfCameraManager.SetTarget(currentBall.gameObject);

        // update tracer displays
        TracerManager.instance.ChangeTracerDisplay(PauseSettings.instance.tracersToDisplay);

        // make sure everything else is reset
        PanelFade.instance.FadeIn();
        uiClubSelect.SetActive(true);

        // and set the hmd and the resulting options from the hmd state AFTER the reset just to make sure
        CSimulationManager.instance.UpdateHMPlayerHandedness(ApplicationDataManager.instance.GetPlayerHandednessIsLefty());

        // Any replay state is cleaned up after the reset steps above.
        if (isReplay)
        {
            CleanUpReplay();
        }

        return true;
    }

    public override bool TakeShot()
    {
        // Returns false until the simulation reports a launch; after that, replay is disabled,
        // club selection and HUD panels are hidden, and ShotStarted runs.
        if (CSimulationManager.instance.ballLaunched)
        {
            isReplayAvailable = false;

            PanelFade.instance.FadeOut();
            uiClubSelect.SetActive(false);
            ShowHideHUDPanels(false);

            ShotStarted();

            return true;
        }

        return false;
    }

    void ShowHideHUDPanels(bool show)
    {
        Transform transform = uiDialsHUD.transform;

        transform.FindChild("BottomPanel").gameObject.SetActive(show);
        transform.FindChild("RightPanel").gameObject.SetActive(show);
        transform.FindChild("TopRightPanel").gameObject.SetActive(show);
    }

    public override bool WatchShot()
    {
        if (CSimulationManager.instance.isSimulationComplete)
        {
            // ShotDone receives the ball's final position once the simulation completes, then the
            // HUD panels reappear.
            if (!_isHitResultDisplayed)
            {
                ShotDone(currentBall.transform.position);
                _isHitResultDisplayed = true;
            }
            ShowHideHUDPanels(true);
        }

        // Each time the base step reports true, the ball's position is recorded against the
        // current target.
        if (base.WatchShot())
        {
            AddShotToCurrentTarget(currentBall.transform.position);
            return true;
        }
        
        return false;
    }

    public override bool MoveTee()
    {
        return _isReadyForShot;
    }

    public override bool PostShot()
    {
        isReplayAvailable = true;
        // Resets the guard so the next shot can report its result again.
        _isHitResultDisplayed = false;
        if (_isGameCompleted)
        {
            SetGameOver();
        }

        return true;
    }

    public override bool SetNextTurn()
    {
        if (currentBall != null)
        {
            // The finished ball is kept among the previous balls before the scene reset.
            AddCurrentBallToPrevBalls();
        }

        golfCameraManager.SetCameraBehavior(DefaultCameraBehavior);
        CSimulationManager.instance.ResetScene();
        
        return true;
    }

    public override bool GameOver()
    {
        // Stays false until New Game, Repeat or Exit runs FinishGame after a completed game; then
        // balls are cleared and the game-over state is reset.
        if (_isNewGameRequested)
        {
            // reset game play stuffs
            ClearAllBalls();

            _isNewGameRequested = false;
            ResetGameOver();

            return true;
        }

        return false;
    }

    public override void ChangeCameraMode(CGolfCamera.CAMERA_BEHAVIOR camMode, bool isIgnoreBallLand)
    {
        // Only stores the mode; nothing is applied to the camera here.
        ignoreBallLand = isIgnoreBallLand;
        _cameraBehaviour = camMode;
    }

    public override void RequestExitGame()
    {
        ShowExitPopup();
    }

    public override bool IsReadyForGameStart
    {
        get
        {
            // This class never sets setupCompleted itself.
            return setupCompleted;
        }
    }

    public override void Update()
    {
        ProcessDelayedJobs();
    }
    #endregion

    #region Additional API for the game behaviours ------------------------------------------------
    public bool IsGameCompleted
    {
        get { return _isGameCompleted; }
    }

    public void NextPoint()
    {
        FinishSubActivity();
        CleanupPrevPoint();

        // Removes the tracers of the point being left, one per allowed shot.
        TracerManager.instance.DestroyLastAmount(maxShotsPerPoint);

        // set up a new session for the run (in case you are returning to the camera game
        if (NumericDisplays.instance != null)
        {
            NumericDisplays.instance.NewSession();
        }

        // clear old flight data
        CFlightDataStorage.instance.ClearAllData();

        // Sub-activity and cleanup for the old point run before the increment, and the new
        // sub-activity starts after it so it belongs to the new point.
        currentPoint++;
        isCurrentPointCompleted = false;

        StartSubActivity();

        UpdateTargetInfoPanel();

        SetupNextPoint();
        SetClub();

        UpdateHUDPanel();

        // currentShot is not reset here; ShowBallHitResult already returned it to 1 when the
        // previous point ended.
        _isReadyForShot = true;
    }

    public virtual void RedoPoint()
    {
        isCurrentPointCompleted = false;
        // Removes as many shots as a point allows, then restarts counting from the first shot of
        // the same point.
        NumericDisplays.instance.DeleteCountOfShots(maxShotsPerPoint);
        currentShot = InitialShotIndex;

        UpdateTargetInfoPanel();
        _isReadyForShot = true;
    }

    public virtual void RedoShot()
    {
        NumericDisplays.instance.DeleteCurrentShot();
        // Makes the retaken shot count as the last one: with 5 shots per point, the next
        // ShowBallHitResult sees currentShot 5 and ends the point again.
        currentShot = maxShotsPerPoint;
        isCurrentPointCompleted = false;

        UpdateTargetInfoPanel();
        _isReadyForShot = true;
    }

    public void ShowExitPopup()
    {
        // Handlers are reassigned on every call, replacing any set earlier.
        _gameExitPanel.OnExitClick = ((GameObject go) =>
        {
            _gameExitPanel.gameObject.SetActive(false);
            ExitGame();
        });

        _gameExitPanel.OnNewGameClick = ((GameObject go) =>
        {
            MenuManager.SlideOutAll();
            _gameExitPanel.gameObject.SetActive(false);

            NewGame();
        });

        _gameExitPanel.OnRepeatGameClick = ((GameObject go) =>
        {
            MenuManager.SlideOutAll();
            _gameExitPanel.gameObject.SetActive(false);

            RepeatGame();
        });

        _gameExitPanel.Show(NewGameButtonName, RestartGameButtonName, "EXIT");
    }
    #endregion

    #region Delayed job processing -----------------------------------------------------------------
    private void CreateDelayedJob(Action action, float delay)
    {
        DelayedJob job = new DelayedJob();

        job.Delay = delay;
        job.MethodToCall = action;

        _delayedJobs.Enqueue(job);
    }

    private void ProcessDelayedJobs()
    {
        // A new job is taken only when none is counting down; with an empty queue the method
        // returns.
        if (_currentDelayedJob == null &&
            _delayedJobs.Count >= 1)
        {
            _currentDelayedJob = _delayedJobs.Dequeue();
        }

        if (_currentDelayedJob == null)
        {
            return;
        }

        _currentDelayedJob.Delay -= Time.deltaTime;

        // Example: a 5 second delay at 60 frames per second fires after about 300 frames, and then
        // the next queued job can start.
        if (_currentDelayedJob.Delay <= 0.0f)
        {
            _currentDelayedJob.MethodToCall();
            _currentDelayedJob = null;
        }
    }
    #endregion

    #region Service methods ------------------------------------------------------------------------
    protected bool IsCurrentShotTheLastOne
    {
        get { return currentShot == maxShotsPerPoint; }
    }

    protected void OnReplayShotButtonClick(GameObject go)
    {
        // Makes ShowBallHitResult ignore the replayed shot, so the counters do not move.
        isReplay = true; 
        NumericDisplays.instance.ReplayShot();
    }

    private void FinishGame()
    {
        // A popup or result still waiting belongs to the game being left.
        _delayedJobs.Clear();
        _currentDelayedJob = null;

        // A completed game sends its remaining activities and marks a new game as requested,
        // letting GameOver return true.
        if (_isGameCompleted)
        {
            // send the rest of activities
            FinishSubActivity();
            FinishActivity();

            _isGameCompleted = false;
            _isNewGameRequested = true;
        }
        else if (activity != null)
        {
            // we left before the game was completed
            SessionAndActivityManager.Instance.CloseAndDeleteCurrentActivities();
        }
    }

    protected void ShowBallHitResult()
    {
        // Replays never advance the point or shot counters.
        if (isReplay)
        {
            return;
        }

        // also here we must know do we already check all amount of shot and move to next or the game complete
        if (IsCurrentShotTheLastOne)
        {
            // Last shot of the last target: the game is marked complete, setups are saved, the
            // final result is queued, and the early return leaves currentShot unchanged.
            if (IsCurrentTargetTheLastOne)
            {
                // the game was completed successfully and we want to show it
                isCurrentPointCompleted = true;
                _isGameCompleted = true;

                SaveCurrentSetupsToPlayerPrefs();

                CreateDelayedJob(ShowFinalResult, NextPointPopUpDelay);
                return;
            }
            else
            {
                // this target was complete, go to next target
                isCurrentPointCompleted = true;
                _isReadyForShot = false;

                CreateDelayedJob(ShowNextTargetPopup, NextPointPopUpDelay);

                // Set to 0 so the increment below makes it 1: with 3 shots per point, the counts
                // go 1, 2, 3 and then 1 again on the new point.
                currentShot = 0;
            }
        }

        // next shot of the current target
        currentShot++;
    }

    protected virtual void StartGameplay()
    {
        CFlightDataStorage.instance.ClearAllData();

        // An activity is started only for a logged-in user who has none open.
        if (LoginManager.IsUserLoggedIn &&
            activity == null)
        {
            StartActivity();
        }
        currentPoint = InitialTargetIndex;
        currentShot = InitialShotIndex;
        NextPoint();
    }

    protected virtual void ExitGame()
    {
        // FinishGame runs first in each exit path, so pending popups cannot fire into the next
        // state.
        FinishGame();
        CGameManager.instance.RequestShutdown(false);
    }

    protected virtual void NewGame()
    {
        FinishGame();
        ShowSettings();
    }

    protected virtual void RepeatGame()
    {
        FinishGame();
        StartGameplay();
    }

    protected virtual void OnDeleteShotButtonClick(GameObject go)
    {
        NumericDisplays.instance.DeleteCurrentShot();
        // The deleted shot is taken again, so the shot counter steps back by one before the panels
        // refresh.
        currentShot--;

        UpdateTargetInfoPanel();
        UpdateHUDPanel();
    }
    #endregion
}
