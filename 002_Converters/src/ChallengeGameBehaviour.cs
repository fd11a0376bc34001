/*
 * Runs the shared flow of a challenge game: it builds the player list from the challenge settings
 * panel, sets up each tee, waits for a launch, then moves turns and rounds on until the last round
 * is done. A typical turn runs PrepareTee, then TakeShot each frame until it returns true, then
 * PostShot, which moves the turn and round counters, and then SetNextTurn, which places the marker
 * for the player who just shot. In multiplayer, bestShotsScore keeps each player's lowest score
 * and its ball so that only that ball shows a marker. GameOver keeps returning false until a
 * button on the exit panel sets IsPlayAgain or IsNewGame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Data;

public abstract class ChallengeGameBehaviour : BaseGameBehaviour
{
    private const string RestartChallengeGameButtonName = "REPEAT CHALLENGE";
    private const string NewChallengeGameButtonName = "NEW CHALLENGE";

    /// <summary>
    /// Keyed by 1-based player number; each value holds the player's best score as a boxed float at
    /// index 0 and that shot's CBall at index 1.
    /// </summary>
    protected Dictionary<int, object[]> bestShotsScore = new Dictionary<int, object[]>();
    protected CGameScoreCard scoreCard;
    protected CLeaderboardUIManager leaderboardUIManager;
    protected UIPanel uiLeaderboardExitButtons;
    protected MiniScoreBoardManager uiMiniScoreBoard;
    protected UI_Options _challengeOptions;
    protected float lastShotScore;

    /// <summary>
    /// Fades the screen out, finds the leaderboard, mini scoreboard and settings panels by name,
    /// and runs the settings panel's InitialSetUp before SetUp reads players from it.
    /// </summary>
    public ChallengeGameBehaviour()
    {
        PanelFade.instance.FadeOut ();

        scoreCard = CGameScoreCard.instance;
        leaderboardUIManager = CLeaderboardUIManager.instance;
        uiLeaderboardExitButtons = CManagerTrackedGameObjects.instance.FindGameObject ("Panel_UI_ChallengesLBandExit").GetComponent<UIPanel> ();
        uiLeaderboardExitButtons.gameObject.SetActive (true);
        uiMiniScoreBoard = CManagerTrackedGameObjects.instance.FindGameObject ("Panel_MiniScoreBoard").GetComponent<MiniScoreBoardManager> ();
        _challengeOptions = CManagerTrackedGameObjects.instance.FindGameObject ("Panel_UI_ChallengeSettings").GetComponent<UI_Options>();
        _challengeOptions.InitialSetUp();
        UI_PreShot.instance.SetActive(false);
        CSimulationManager.instance.SetBallTracerHasColor(true);
    }

    public override bool IsSinglePlayer
    {
        get { return gamePlayersType == GAME_TYPE.SINGLE_PLAYER; }
    }

    public override bool IsReadyForGameStart
    {
        get { return _challengeOptions.isReadyForGameStart; }
    }

    public override bool IsPlayAgain
    {
        get;
        protected set;
    }

    public override bool IsNewGame
    {
        get;
        protected set;
    }

    /// <summary>
    /// With more than one player, builds the list by hand: player 1 is the logged-in user, with
    /// "Player1" used when first and last name are blank, and players 2 to n get generated IDs and
    /// names. For example, three players gives Player1, then ID_2/Player2 and ID_3/Player3, each
    /// with handedness read from the settings for that slot.
    /// </summary>
    public override void SetUp()
    {
        ClubPopUpManager.instance.SetClub("UNDEFINED");
        int numPlayers = _challengeOptions.playersPlaying;

        if(numPlayers > 1)
        {
            gamePlayersType = GAME_TYPE.MULTI_PLAYER;

            if(LoginManager.IsUserLoggedIn)
            {
                string displayName = LoginManager.UserData.FirstName + " " + LoginManager.UserData.LastName;

                if(displayName.Trim() == string.Empty)
                {
                    displayName = "Player1";
                }

                AddPlayerToGame(LoginManager.UserData.Id.ToString(), displayName, _challengeOptions.GetPlayerHandedness(1));
            }
            else
            {
                AddPlayerToGame("ID1234", "Player1", _challengeOptions.GetPlayerHandedness(1));
            }

            for(int i = 2; i <= numPlayers; ++i)
            {
                AddPlayerToGame("ID_" + i, "Player" + i, _challengeOptions.GetPlayerHandedness(i));
            }

            // The activity is started only for a logged-in user; a guest multiplayer game records
            // none.
            if(LoginManager.IsUserLoggedIn)
            {
                StartActivity();
            }
        }
        else 
        {
            base.SetUp();
        }

        uiMiniScoreBoard.SetUp(IsSinglePlayer);
    }
    
    /// <summary>
    /// Player 1 takes handedness from the application's saved setting, and the others from the
    /// players list, whose index is the 1-based turn minus one.
    /// </summary>
    public override bool PrepareTee()
    {
        if (IsSinglePlayer || iPlayerTurn == 1)
        {
            CSimulationManager.instance.UpdateHMPlayerHandedness(ApplicationDataManager.instance.GetPlayerHandednessIsLefty());
        }
        else
        {
            CSimulationManager.instance.UpdateHMPlayerHandedness(players[(int)iPlayerTurn - 1].isLHanded);
        }

        if(!uiLeaderboardExitButtons.gameObject.activeInHierarchy)
        {
            uiLeaderboardExitButtons.gameObject.SetActive(true);
        }
        
        uiMiniScoreBoard.Display(true);

        if(isReplay)
        {
            CleanUpReplay();
        }
     
        CreateNewBall();

        // The distance display stays forced to zero until TakeShot sees the ball launched and
        // releases it.
        NumericDisplays.instance.ForceDistanceDisplayZero(true);

        return true;
    }

    /// <summary>
    /// Called repeatedly; returns false until the simulation reports a launch. The next-up timer
    /// drives the round and player pop-up, which the first shot of a tutorial replaces by turning
    /// off or fading the tutorial.
    /// </summary>
    public override bool TakeShot()
    {
        if(KTWatchNextUp.CurrentState == CKitchenTimer.COUNTER_STATE.WAITING)
        {
            if(_challengeOptions.IsTotorialActive())
            {
                if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
                {
                    NextPlayerPopUp.instance.SetPlayer("Round " + iCurrentRound, CManagerTrackedGameObjects.instance.FindGameObject("PlayerName").GetComponent<UILabel>().text);
                    _challengeOptions.TurnOffTutorial();
                }
                else
                {
                    _challengeOptions.FadeOutTutorial();
                }
            }
            else if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
            {
                NextPlayerPopUp.instance.SetPlayerFade("Round " + iCurrentRound, CManagerTrackedGameObjects.instance.FindGameObject("PlayerName").GetComponent<UILabel>().text);
            }

            KTWatchNextUp.UpdateDeltaTime();
        }

        if (KTWatchNextUp.CurrentState == CKitchenTimer.COUNTER_STATE.DONE)
        {
            if (KTWatchNextUp.isDone)
            {
                NextPlayerPopUp.instance.TurnOffPopUp();
            }
            KTWatchNextUp.DoOnce();
        }

        KTWatchNextUp.UpdateDeltaTime();

        if(CSimulationManager.instance.ballLaunched)
        {
            UI_PreShot.instance.SetActive(false);
            uiMiniScoreBoard.Display(false);
            uiDialsHUD.SetActive(false);
            uiPillPanel.Display(false);
            NumericDisplays.instance.ForceDistanceDisplayZero(false);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Example with two players: after player 1, the turn becomes 2; after player 2, 2 + 1 &gt; 2,
    /// so the round advances and the turn resets to 1. When the round passes the total, the game is
    /// over and the turn counters are left as they were.
    /// </summary>
    public override bool PostShot()
    {
        PanelFade.instance.FadeOut ();
        uiPillPanel.Display (false);
        KTWatchNextUp.Reset();

        if(iPlayerTurn + 1 > players.Count)
        {
            AdvanceGameRound();

            if (allRoundsComplete)
            {
                SetGameOver();
                return true;
            }
        
            ResetPlayerTurns();
        }
        else
        {
            AdvancePlayerTurns();
        }

        return true;
    }

    public override bool SetNextTurn()
    {
        if(currentBall != null)
        {
            AddCurrentBallToPrevBalls();
            ShowBallMarker();
        }
        else
        {
            CreateNewBall();
        }

        golfCameraManager.SetCameraBehavior(DefaultCameraBehavior);

        CSimulationManager.instance.ResetScene();

        return true;
    }

    /// <summary>
    /// Only the exit panel's new game and repeat buttons end this state; until then, the end-game
    /// leaderboard is opened once neither the play-again UI nor the leaderboard is showing.
    /// </summary>
    public override bool GameOver()
    {
        if(IsPlayAgain || IsNewGame)
        {
            return true;
        }
        
        if(!UI_PlayAgainManager.instance.isActive  && !leaderboardUIManager.isDisplaying)
        {
            CLeaderboardUIManager.instance.SwitchToEndGameLeaderboard();
        }

        return false;
    }

    /// <summary>
    /// Each button hides the panel first; new game and repeat only set flags, which GameOver then
    /// reports.
    /// </summary>
    public override void RequestExitGame()
    {
        _gameExitPanel.OnExitClick = (go) =>
        {
            _gameExitPanel.gameObject.SetActive(false);
            ShutDownRequest();
        };
        
        _gameExitPanel.OnNewGameClick = (go) =>
        {
            MenuManager.SlideOutAll();
            _gameExitPanel.gameObject.SetActive(false);
            IsNewGame = true;
        };
        
        _gameExitPanel.OnRepeatGameClick = (go) =>
        {
            MenuManager.SlideOutAll();
            _gameExitPanel.gameObject.SetActive(false);
            IsPlayAgain = true;
        };

        _gameExitPanel.Show(NewChallengeGameButtonName,
                            RestartChallengeGameButtonName,
                            "EXIT");
    }


    public override void ResetGame()
    {
        base.ResetGame();

        CLeaderboardUIManager.instance.DisplayScreen(false);
        CLeaderboardUIManager.instance.DisableEndGameLeaderboard();

        CGameScoreCard.instance.ResetLeaderboard();
        leaderboardUIManager.ResetUILaederboard();
        // The next PrepareTee shows the pre-shot panel anew for the first turn.
        UI_PreShot.instance.SetActive(false);

        ResetGameRound();
        ResetPlayerTurns();

        bestShotsScore.Clear();

        // A running activity is finished and a new one started, so the repeated game is recorded
        // apart from the earlier one.
        if(activity != null)
        {
            FinishActivity();
            StartActivity();
        }
    }

    public override void ShutDownCleanUp()
    {
        if(scoreCard != null)
        {
            scoreCard.Destroy();
        }

        if(leaderboardUIManager != null)
        {
            leaderboardUIManager.Destroy();
        }

        base.ShutDownCleanUp();
    }

    /// <summary>
    /// Keys on prevPlayerTurn, which PostShot sets to the player who just shot. A lower score
    /// counts as better: if a player's best is 12 and the new shot scores 8, the old ball's marker
    /// is hidden and the new ball takes its place; a score of 15 leaves the old marker.
    /// </summary>
    protected override void ShowBallMarker()
    {
        if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
        {
            int ball = (int)prevPlayerTurn;
            
            if (bestShotsScore.ContainsKey(ball))
            {
                float bestScore = (float)bestShotsScore[ball][0];
                
                if (lastShotScore < bestScore)
                {
                    CBall ballToRemove = (CBall)bestShotsScore[ball][1];
                    
                    ballToRemove.HideMarker();

                    bestShotsScore[ball] = new object[] {lastShotScore, currentBall};
                    currentBall.SetupMarker(ball);
                    currentBall.ShowMarker();
                }
            }
            else
            {
                bestShotsScore[ball] = new object[] {lastShotScore, currentBall};
                currentBall.SetupMarker(ball);
                currentBall.ShowMarker();
            }
        }
    }

    /// <summary>
    /// Keeps the pin on the line from tee to pin and sets its distance from the tee, converting
    /// yards to metres by 0.9144, so 150 yards places it 137.16 units away. Height is then set to
    /// zero.
    /// </summary>
    protected void MovePinToDistance(float distanceYards)
    {
        Vector3 direction = pin.transform.position - tee.transform.position;
        direction.Normalize();
        direction *= distanceYards * 0.9144f;
        pin.transform.position = tee.transform.position + direction;
        pin.transform.position = new Vector3(pin.transform.position.x, 0f, pin.transform.position.z);
    }

    protected void DoPillPreShot(bool isDistanceToPin)
    {
        uiPillPanel.DoPreShot();
        uiPillPanel.Display(true);

        if (isDistanceToPin)
        {
            // The tee-to-pin length is turned from metres to yards by 1.09361 (100 gives 109.361)
            // before the user's unit conversion and rounding.
            uiPillPanel.UpdateDistance(Mathf.RoundToInt(UnitsConverter.Instance.GetDistance((pin.transform.position - tee.transform.position).magnitude * 1.09361f)));
        }
    }
    
    protected void DoPillPostShot(bool isDistanceToPin)
    {
        uiPillPanel.DoPostShot();
        uiPillPanel.Display(true);

        if (isDistanceToPin)
        {
            uiPillPanel.UpdateDistance(Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(CSimulationManager.instance.CalculateDistanceYards(pin.transform.position, currentBall.transform.position))));
        }
        else
        {
            TFlightData flight = CFlightDataStorage.instance.GetMostRecentFlight();

            float carry = UnitsConverter.Instance.GetDistance(flight.carry);
            float rollout = UnitsConverter.Instance.GetDistance(flight.roll);
          
            // Carry and roll are rounded apart before adding, so 150.4 and 10.4 show 160, not the
            // 161 that rounding their sum would give.
            uiPillPanel.UpdateDistance(Mathf.RoundToInt(carry) + Mathf.RoundToInt(rollout));
        }
    }

    /// <summary>
    /// A replay uses no round. Going past the total clamps the round back to the last one, so with
    /// three rounds, 3 becomes 4, is set back to 3, and allRoundsComplete is raised.
    /// </summary>
    protected void AdvanceGameRound()
    {
        if (isReplay)
        {
            return;
        }
        
        iCurrentRound++;
        if (iCurrentRound > totalRoundsToPlay)
        {
            iCurrentRound = totalRoundsToPlay;
            allRoundsComplete = true;
        }
    }

    protected void ResetGameRound()
    {
        iCurrentRound = 1;
        allRoundsComplete = false;
    }

    protected void ResetPlayerTurns()
    {
        // A replayed shot keeps the turn, as it uses no round.
        if (isReplay)
        {
            return;
        }

        prevPlayerTurn = iPlayerTurn;
        iPlayerTurn = 1;
    }

    /// <summary>
    /// Wraps back to player 1 after the last player; PostShot normally calls ResetPlayerTurns
    /// before that point.
    /// </summary>
    protected void AdvancePlayerTurns()
    {
        if (isReplay)
        {
            return;
        }
        
        prevPlayerTurn = iPlayerTurn;
        iPlayerTurn++;
        
        if (iPlayerTurn > players.Count)
        {
            iPlayerTurn = 1;
        }
    }

    /// <summary>
    /// Stores the score on the database shot matched to the most recent flight's ID, but only for a
    /// logged-in single player with an activity running.
    /// </summary>
    protected void UpdateChallengeScore(float score)
    {
        if (activity != null && LoginManager.IsUserLoggedIn && IsSinglePlayer)
        {
            Shot shot = DataEntry.GetInstance<Shot>(CFlightDataStorage.instance.GetMostRecentFlight().esnShotId);
            shot.Score = score;
            DatabaseManager.InsertOrUpdate(shot);
        }
    }
}
