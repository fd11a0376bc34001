/*
 * Runs the bag mapping game mode on top of GameImprovementBehaviour. The constructor wires up the
 * HUD and point-info views and opens the setup view. When the setup view calls SetupCompleted, the
 * game data is built and gameplay starts. For each shot, ShotStarted blocks the current target,
 * WatchShot captures the carry position, and ShotDone packs the flight, total and carry into
 * _currentShotData. AddShotToCurrentTarget then stores that data in the active point and, for
 * logged-in users, writes the positions to the database. The currentPoint index selects the active
 * point everywhere, and the setup and results views are created lazily, then hidden or destroyed
 * between games.
 */
using System.Collections.Generic;
using Data;
using PDF_Logic;
using DalviRelWrapper;
using UnityEngine;


public class BagMappingGameType : GameImprovementBehaviour, IBagMappingGameType
{
    #region Constants

    /// <summary>
    /// PlayerPrefs key for the setup JSON: SaveCurrentSetupsToPlayerPrefs writes it, GetSavedSetup
    /// reads it and ClearSavedSetup deletes it.
    /// </summary>
    private const string BM_SetupKey = "BM_Setup";
    public const string DistancesListKey = "BMDistancesList";
    public const string ClubsListKey = "BMClubsList";
    public const string ShotsPerTargetKey = "BMShotsPerTarget";
    public const string BestShotsSelectedKey = "BMBestShotsSelected";
    public const string IntendedGapKey = "BMIntendedGap";
    public const string GapToleranceKey = "BMGapTolerance";
    public const string IsLeftyKey = "BMIsLefty";
    /// <summary>
    /// Field names used only inside the activity's additional data, not in the saved setup JSON.
    /// </summary>
    private const string IntendedGapDataKey = "IntendedGap";
    private const string GapToleranceDataKey = "GapTolerance";

    private const string NewGameButtonNameString = "NEW BAG MAPPING";
    private const string RestartGameButtonNameString = "REPEAT BAG MAPPING";

    #endregion

    #region Private members

    private BagMappingHudView _hudView;
    private BagMappingPointInfoView _pointInfoView;   
    private BagMappingSetupView _bagMappingSetupView;
    private BagMappingNextPointPopupView _nextPointView;
    private BagMappingResultsView _resultsView;
    private BagMappingGameData _gameData;
    private BagMappingShotData _currentShotData;
    /// <summary>
    /// Guards WatchShot so the carry is captured once per shot; AddShotDataToShotList and the
    /// replay branch of AddShotToCurrentTarget clear it.
    /// </summary>
    private bool _carryPosWasSaved;
    private Vector2 _carryBallPos;

    #endregion

    #region Life cycle


    /// <summary>
    /// Requires tracked objects named "BagMappingHudView" and "BagMappingPointInfoPanel" to exist.
    /// _gameData stays null until SetupCompleted, so nothing may read GameData before the setup
    /// view finishes.
    /// </summary>
    public BagMappingGameType(float timeWatchBall) : base(timeWatchBall)
    {
        _hudView = CManagerTrackedGameObjects.instance.FindGameObject("BagMappingHudView").GetComponent<BagMappingHudView>();
        _hudView.Setup(this);
        _pointInfoView = CManagerTrackedGameObjects.instance.FindGameObject("BagMappingPointInfoPanel").GetComponent<BagMappingPointInfoView>();
        _pointInfoView.ShowButtons(false);      
        _pointInfoView.OnDeleteButtonClick = OnDeleteShotButtonClick;
        _pointInfoView.OnReplayButtonClick = OnReplayShotButtonClick;                
        _hudView.ShowLite();

        // Works with GetClubColorIndex, which returns the point index, so each point's shots get
        // their own tracer color.
        CSimulationManager.instance.SetBallTracerHasColor(true);
        ShowSettings();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Dereferences GameData, so it may only be read after SetupCompleted has created the game
    /// data.
    /// </summary>
    private BagMappingPointSetup ActivePoint
    {
        get { return GameData.Points == null || GameData.Points.Count == 0 ? null : GameData.Points[currentPoint]; }
    }

    /// <summary>
    /// Reads index currentPoint + 1, so it is only valid while the current point is not the last
    /// one; ShowNextTargetPopup is its caller.
    /// </summary>
    private BagMappingPointSetup NextPointInList
    {
        get { return GameData.Points == null || GameData.Points.Count == 0 ? null : GameData.Points[currentPoint + 1]; }
    }

    #endregion

    #region Game process

    protected override void ShotStarted()
    {
        // The block set here is lifted by RedoPoint. The delete and replay buttons stay hidden
        // until AddShotToCurrentTarget shows them again.
        _bagMappingSetupView.BlockTarget(currentPoint, true);
        _pointInfoView.ShowButtons(false);
    }

    protected override void StartGameplay()
    {
        base.StartGameplay();

        _pointInfoView.gameObject.SetActive(true);        

        if (LoginManager.IsUserLoggedIn)
        {
            var jsonObj = new JSONObject();
            // "F0" drops decimals with rounding, so an intended gap of 12.6 is stored as "13".
            jsonObj.AddField(IntendedGapDataKey, _gameData.IntendedGap.ToString("F0"));
            jsonObj.AddField(GapToleranceDataKey, _gameData.GapTolerance.ToString("F0"));
            // Every double quote in the JSON text becomes \" before it is stored in
            // AdditionalData.
            activity.AdditionalData = jsonObj.ToString().Replace("\"", "\\\"");
            activity.IsDirty = true;
            DatabaseManager.InsertOrUpdate<Data.Activity>(activity);
        }
    }        

    /// <summary>
    /// Records the carry position once, at the first frame the ball has landed. Later frames of the
    /// same shot keep that value, so carry and total can differ by the roll. The flag is cleared
    /// when a shot is added to a point or a replay ends.
    /// </summary>
    public override bool WatchShot()
    {
        if (CSimulationManager.instance.ballHasLanded && !_carryPosWasSaved)
        {
            // Positions are taken relative to the tee, so carry and total share one origin.
            _carryBallPos = GetRelativeBallPos(currentBall.transform.position, tee.transform.position);
            _carryPosWasSaved = true;
        }
        return base.WatchShot();
    }

    public override int GetClubColorIndex(string clubName)
    {
        // Ignores the club name: all shots on point index 2 use color index 2.
        return currentPoint;
    }

    protected override void ShotDone(Vector3 ballPosition)
    {
        // Must run before AddShotToCurrentTarget, which reads _currentShotData. The carry comes
        // from WatchShot and the total from the final ball position.
        var ballPosRelative = GetRelativeBallPos(ballPosition, tee.transform.position);
        _currentShotData = new BagMappingShotData(
            CFlightDataStorage.instance.GetMostRecentFlight(),
            ballPosRelative,
            _carryBallPos);
        ShowBallHitResult();
    }

    protected override void AddShotToCurrentTarget(Vector3 ballPosition)
    {        
        // A replay stores nothing; it only re-arms carry capture and restores the buttons.
        if(isReplay)
        {
            _carryPosWasSaved = false;
            _pointInfoView.ShowButtons(true);
        }
        else
        {
            AddShotDataToShotList(_currentShotData);

            if (LoginManager.IsUserLoggedIn)
            {
                // Assumes the activity's last shot is the one just played; its carry and total
                // positions are overwritten and it is marked dirty before saving.
                Shot lastShot = SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity();
                lastShot.CarryPosX = _currentShotData.CarryBallPosition.x;
                lastShot.CarryPosY = _currentShotData.CarryBallPosition.y;
                lastShot.TotalPosX = _currentShotData.TotalBallPosition.x;
                lastShot.TotalPosY = _currentShotData.TotalBallPosition.y;
                lastShot.IsDirty = true;

                DatabaseManager.InsertOrUpdate<Shot>(lastShot);
   
            }

            UpdateHUDPanel();
            UpdateTargetInfoPanel();
            _pointInfoView.ShowButtons(true);
        }
    }

    private void AddShotDataToShotList(BagMappingShotData shotData)
    {
        ActivePoint.AddShot(shotData);

        // Without clearing the flag, the next shot's WatchShot would keep this shot's carry.
        _carryPosWasSaved = false;
    }

    #endregion

    #region IBagMapingGameType impl

    public BagMappingGameData GameData
    {
        get { return _gameData; }
    }

    public IList<BagMappingPointSetup> PointSetups
    {
        get { return _gameData != null ? _gameData.Points : null; }
    }

    /// <summary>
    /// Order matters: _gameData must exist before StartGameplay, which reads IntendedGap and
    /// GapTolerance for the activity data. Handedness is only applied when the feature flag allows
    /// it, but PauseSettings is refreshed either way.
    /// </summary>
    public void SetupCompleted(int maxShotsPerPoint, int maxBestShotsSelected, float intendedGap, float gapTolerance, bool isLefty, List<BagMappingPointSetup> pointSetups)
    {
        this.maxBestShotsSelected = maxBestShotsSelected;
        this.maxShotsPerPoint = maxShotsPerPoint;
        _gameData = new BagMappingGameData(pointSetups, intendedGap, gapTolerance, System.DateTime.Now.ToLocalTime());
        _bagMappingSetupView.Hide();
        if(MembershipManager.GetAccess(STSWMMSFeatureFlagType.Settings_GolferOrientation) && ApplicationDataManager.instance != null)
        {
			AppLog.Log( "PauseSettings: set session hand setting: " + isLefty, true);
			ApplicationDataManager.instance.SetPlayerHandednessIsLefty( isLefty, false );
        }
        PauseSettings.instance.UpdateHandnessValue();
        setupCompleted = true;
        StartGameplay();
    }

    /// <summary>
    /// Applies edits to the point list mid-game, then refreshes the info panel and club popup for
    /// the active point.
    /// </summary>
    public void SetupUpdated(List<BagMappingPointSetup> pointSetups)
    {
        GameData.UpdateSetup(pointSetups);
        UpdateTargetInfoPanel();
        SetClub();
        UpdateHUDPanel();
        _bagMappingSetupView.Hide();
    }

    public override void RedoPoint()
    {
        // Clears the current point's shots and unblocks its target before the base class restarts
        // the point.
        PointSetups[currentPoint].Reset();
        _bagMappingSetupView.BlockTarget(currentPoint, false);
        base.RedoPoint();
    }

    public override void RedoShot()
    {
        // Removes the newest shot, so the current point must hold at least one.
        PointSetups[currentPoint].RemoveShotAt(PointSetups[currentPoint].Shots.Count - 1);
        base.RedoShot();
    }

    public override void ShowSettings()
    {
        if (_bagMappingSetupView == null)
        {
            _bagMappingSetupView = BagMappingSetupView.Create();
            _bagMappingSetupView.Init(this);
        }
        _bagMappingSetupView.Show();
    }

    public override JSONObject GetSavedSetup()
    {        
        if (PlayerPrefs.HasKey(BM_SetupKey))
        {
            // Returns null when nothing was saved, so callers must handle a missing setup.
            return JSONObject.Create(PlayerPrefs.GetString(BM_SetupKey), -2, false, false);
        }
        return null;
    }

    public override void ClearSavedSetup()
    {
        PlayerPrefs.DeleteKey(BM_SetupKey);
    }

    #endregion

    #region UI

    protected override void UpdateHUDPanel()
    {               
    }

    protected override void UpdateTargetInfoPanel()
    {
        // The point number is shown 1-based: index 0 of 3 points appears as 1 of 3.
        _pointInfoView.UpdateInfo(currentPoint + 1, PointSetups.Count, currentShot, maxShotsPerPoint, ActivePoint.ClubName);
    }

    protected override bool IsCurrentTargetTheLastOne
    {
        // With 4 points, index 3 is the last.
        get { return currentPoint == GameData.Points.Count - 1; }
    }

    protected override void SaveCurrentSetupsToPlayerPrefs()
    {
        var distJsonArray = JSONObject.arr;
        var clubArray = JSONObject.arr;

        // Club names are written in point order, one per point.
        foreach (var p in PointSetups)
        {
            clubArray.Add(p.ClubName);
        }
        var setupJson = JSONObject.Create();
        setupJson.AddField(DistancesListKey, distJsonArray);
        setupJson.AddField(ClubsListKey, clubArray);
        setupJson.AddField(ShotsPerTargetKey, maxShotsPerPoint);
        setupJson.AddField( BestShotsSelectedKey, maxBestShotsSelected );
        setupJson.AddField( IntendedGapKey, GameData.IntendedGap );
        setupJson.AddField( GapToleranceKey, GameData.GapTolerance );
        // Handedness is read from the app setting, not from the value passed to SetupCompleted.
        setupJson.AddField( IsLeftyKey, ApplicationDataManager.instance.GetPlayerHandednessIsLefty() );
        PlayerPrefs.SetString(BM_SetupKey, setupJson.ToString());
    }

    protected override void ShowFinalResult()
    {
        _pointInfoView.ShowButtons(false);
        SerializeGameToXml();        
        
        // Created once and then reused across ExitGame and RepeatGame; only NewGame destroys it.
        if (_resultsView == null)
        {
            _resultsView = BagMappingResultsView.Create();
            _resultsView.Init(this);
        }
        _resultsView.Show();
    }

    protected override void ShowNextTargetPopup()
    {
        if (_nextPointView == null)
        {
            _nextPointView = BagMappingNextPointPopupView.Create();
        }
        _pointInfoView.ShowButtons(false);
        // currentPoint + 2 is the 1-based number of the next point: from index 0, the popup shows
        // point 2.
        _nextPointView.Show(this, NextPointInList, currentPoint + 2, PointSetups.Count);
    }


    private void SerializeGameToXml()
    {
        // skip serializing
    }

    protected override void StartSubActivity()
    {
        if (LoginManager.IsUserLoggedIn)
        {
            subActivity = SessionAndActivityManager.Instance.CreateSubActivity();
            // Leaves subActivity null if creation fails, so FinishSubActivity does nothing.
            if (subActivity == null)
                return;

            subActivity.TypeId = 103;
            // SubTypeId is computed from TypeId: 103 + 99 = 202.
            subActivity.SubTypeId = subActivity.TypeId + 99;
            AppLog.Log("Added new Bag Mapping subactivity. ID = " + subActivity.Id, true);
        }
    }

    protected override void FinishSubActivity()
    {
        if (subActivity == null)        
            return;

        SessionAndActivityManager.Instance.CloseSubActivity();
        AppLog.Log("Closed Bag Mapping subactivity. ID = " + subActivity.Id, true);
        // Clearing the reference makes a second call return early.
        subActivity = null;
    }

    protected override void CleanupPrevPoint()
    {
    }

    protected override void SetupNextPoint()
    {
    }

    protected override void SetClub()
    {
        ClubPopUpManager.instance.SetClub(ActivePoint.ClubName);
    }


    /// <summary>
    /// Views are deinitialised and hidden but kept, unlike NewGame, which destroys them.
    /// </summary>
    protected override void ExitGame()
    {
        if (_bagMappingSetupView != null)
        {
            _bagMappingSetupView.Deinit();
            _bagMappingSetupView.Hide();
        }
        if (_resultsView != null)
        {
            _resultsView.Deinit();
            _resultsView.Hide();
        }


        base.ExitGame();
    }

    /// <summary>
    /// Destroying the setup view forces the next ShowSettings to create and initialise a fresh one.
    /// </summary>
    protected override void NewGame()
    {
        _gameData = null;
        if (_bagMappingSetupView != null)
        {
            _bagMappingSetupView.Deinit();
            _bagMappingSetupView.DestroyView();
        }
        _bagMappingSetupView = null;

        if (_resultsView != null)
        {
            _resultsView.Deinit();
            _resultsView.DestroyView();
        }
        _resultsView = null;


        base.NewGame();
    }

    protected override void RepeatGame()
    {
        // Repeating needs an existing setup view and point list. GameData.Reset clears the results
        // but keeps the configured points.
        if (_bagMappingSetupView==null || GameData.Points == null) return;

        GameData.Reset();

        if (_bagMappingSetupView != null)
        {
            _bagMappingSetupView.Deinit();
            _bagMappingSetupView.Hide();
        }
        if (_resultsView != null)
        {
            _resultsView.Deinit();
            _resultsView.Hide();
        }

        base.RepeatGame();
    }

    protected override string NewGameButtonName
    {
        get { return NewGameButtonNameString; }
    }

    protected override string RestartGameButtonName
    {
        get { return RestartGameButtonNameString; }
    }

    protected override void OnDeleteShotButtonClick(GameObject go)
    {
        _pointInfoView.ShowButtons(false);
        // Removes the active point's newest shot before the base class updates its shot counters.
        ActivePoint.RemoveShotAt(ActivePoint.Shots.Count - 1);
        base.OnDeleteShotButtonClick(go);
    }

    #endregion
}
