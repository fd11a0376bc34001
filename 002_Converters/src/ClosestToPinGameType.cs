/*
 * Runs a closest-to-the-pin challenge. The constructor shows the pin, flag and green, hides the
 * target rings and yard markers, and readies a distance line. SetUp reads the round count and pin
 * distance from the challenge options and scores in inches. Each turn passes through PrepareTee,
 * TakeShot, WatchShot and PostShot. The distance line is attached to the ball at the tee, hidden
 * when the shot is taken, and presented again once the simulation finishes. A shot's score is the
 * yard distance from pin to ball, written to the track sheet for the current round and player.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClosestToPinGameType : ChallengeGameBehaviour
{
	/// <summary>
	/// Looked up once in the constructor and then used by PrepareTee, TakeShot, the watch hooks and
	/// ResetGame.
	/// </summary>
	private DistanceLineManager distanceLine;

	public ClosestToPinGameType(float watchBallTimeSeconds, float winnerScreenTimeSeconds)
	{
		ktWatchBall.OverideTimerToWaitValue(watchBallTimeSeconds);
		ktWatchWinnerScreen.OverideTimerToWaitValue(winnerScreenTimeSeconds);
		PinManager component = pin.GetComponent<PinManager>();
		if (component != null)
		{
			component.targetRings.SetActive(false);
			component.yardMarkers.SetActive(false);
			component.pinAndFlag.SetActive(true);
			component.theGreen.SetActive(true);
			component.SetToggleToPin();
		}
		distanceLine = CManagerTrackedGameObjects.instance.FindGameObject("DistanceLine").GetComponent<DistanceLineManager>();
		// Deactivated straight after lookup, so PrepareTee's activeInHierarchy check finds it
		// inactive and attaches it to the first ball.
		distanceLine.gameObject.SetActive(false);
		distanceLine.SetUp();
		_challengeOptions.gameObject.SetActive(true);
	}

	public override void SetUp()
	{
		base.SetUp();
		totalRoundsToPlay = (uint)_challengeOptions.GetNumberOfRounds();
		float yardsToPin = _challengeOptions.GetYardsToPin();
		// The pin is moved before the scorecard is set up, and the scorecard is given the same
		// yardage.
		MovePinToDistance(yardsToPin);
		scoreCard.SetUp(totalRoundsToPlay, players, CGameScoreCard.POINTS_TYPE.INCHES, yardsToPin);
		leaderboardUIManager.SetupUILeaderboard((uint)_challengeOptions.playersPlaying, false, totalRoundsToPlay);
		uiPillPanel.SetUp(CGameManager.GAME_RULES_TYPE.ClosestToPin);
		TracerManager.instance.SetIncludeBallsOnTeeOrFlight(true);
		uiDialsHUD.SetActive(false);
	}

	public override void StartActivity()
	{
		base.StartActivity();
		if (activity != null)
		{
			// Stores the chosen pin distance on the activity and marks it dirty before saving, so
			// the saved record holds the target used.
			activity.DistanceToTarget = _challengeOptions.GetYardsToPin();
			activity.IsDirty = true;
			DatabaseManager.InsertOrUpdate(activity);
		}
	}

	public override bool PrepareTee()
	{
		base.PrepareTee();
		TracerManager.instance.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.NONE);
		// Attaches and presents the line only while it is inactive, so a line that is already
		// showing is not attached again.
		if (!distanceLine.gameObject.activeInHierarchy)
		{
			distanceLine.SoftAttach(currentBall.gameObject, Vector3.zero);
			distanceLine.Present();
		}
		// In multiplayer, up to three leaderboard places are shown; two players fill only rows 0
		// and 1. A negative score blanks both the name and score columns of that row.
		if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
		{
			int num = players.Count;
			if (players.Count > 3)
			{
				num = 3;
			}
			for (int i = 0; i < num; i++)
			{
				string playerNameAtLeaderboardPlace = scoreCard.GetPlayerNameAtLeaderboardPlace((uint)(i + 1));
				float playerScoreAtLeaderboardPlace = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(i + 1));
				if (playerScoreAtLeaderboardPlace < 0f)
				{
					uiMiniScoreBoard.UpdateDataRow(i, 1, string.Empty);
					uiMiniScoreBoard.UpdateDataRow(i, 2, string.Empty);
					continue;
				}
				string value = CGameScoreCard.GetFormattedScoreWithUnits(playerScoreAtLeaderboardPlace, CGameScoreCard.POINTS_TYPE.INCHES);
				uiMiniScoreBoard.UpdateDataRow(i, 1, playerNameAtLeaderboardPlace);
				uiMiniScoreBoard.UpdateDataRow(i, 2, value);
			}
		}
		else
		{
			// In single player, three places from stored results are shown by date, and the
			// "InvalidEntry" date blanks a row.
			for (int j = 0; j < 3; j++)
			{
				string dateAtLeaderboardPlace = scoreCard.GetDateAtLeaderboardPlace((uint)(j + 1));
				if (dateAtLeaderboardPlace == "InvalidEntry")
				{
					uiMiniScoreBoard.UpdateDataRow(j, 1, string.Empty);
					uiMiniScoreBoard.UpdateDataRow(j, 2, string.Empty);
					continue;
				}
				uiMiniScoreBoard.UpdateDataRow(j, 1, dateAtLeaderboardPlace);
				float playerScoreAtLeaderboardPlace2 = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(j + 1));
				string value2 = CGameScoreCard.GetFormattedScoreWithUnits(playerScoreAtLeaderboardPlace2, CGameScoreCard.POINTS_TYPE.INCHES);
				uiMiniScoreBoard.UpdateDataRow(j, 2, value2);
			}
		}
		if (!UI_PreShot.instance.isActive)
		{
			UI_PreShot.instance.SetActive(true);
			// The current player's track sheet scores are copied into a new list for the pre-shot
			// panel. iPlayerTurn is 1-based, hence the -1.
			IList<float> list = new List<float>(scoreCard.GetTrackSheetScores(players[(int)iPlayerTurn - 1].playerName));
			UI_PreShot.instance.SetScoresForRoundsAndTurns(players[(int)iPlayerTurn - 1].playerName, list, (int)totalRoundsToPlay, CGameScoreCard.POINTS_TYPE.INCHES, iCurrentRound);
		}
		DoPillPreShot(true);
		uiDialsHUD.SetActive(false);
		uiClubSelect.SetActive(true);
		return true;
	}

	public override bool TakeShot()
	{
		if (base.TakeShot())
		{
			distanceLine.Hide();
			leaderboardUIManager.DisplayScreen(false);
			uiMiniScoreBoard.Display(false);
			uiPillPanel.Display(false);
			uiDialsHUD.SetActive(false);
			uiClubSelect.SetActive(false);
			TracerManager.instance.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.ONE);
			return true;
		}
		return false;
	}

	public override bool WatchShot()
	{
		if (base.WatchShot())
		{
			// The score is the yard distance between the pin and the ball. Round and turn are
			// 1-based, so both are shifted to 0-based indexes for the track sheet.
			float num = CSimulationManager.instance.CalculateDistanceYards(pin.transform.position, currentBall.transform.position);
			lastShotScore = num;
			scoreCard.AddTrackSheetScore(iCurrentRound - 1, iPlayerTurn - 1, num);
			UpdateChallengeScore(num);
			return true;
		}
		if (CSimulationManager.instance.isSimulationComplete)
		{
			// While base.WatchShot is still false but the simulation is done, the pill receives
			// the distance times 36 (inches in a yard), truncated; 2.5 yards gives 90.
			uiPillPanel.UpdateDistanceFeet((int)(CSimulationManager.instance.CalculateDistanceYards(pin.transform.position, currentBall.transform.position) * 36f));
			DoPillPostShot(true);
			uiDialsHUD.SetActive(true);
		}
		return false;
	}

	protected override bool ProcessWatchShot_IsSimulationComplete()
	{
		// Presents the distance line again after TakeShot hid it, then waits on ktWatchBall. It
		// returns true only once that timer is done, after resetting the timer for the next shot
		// and hiding the line.
		PanelFade.instance.FadeIn();
		if (!distanceLine.gameObject.activeInHierarchy)
		{
			distanceLine.ReAttach();
			distanceLine.Present();
		}
		ktWatchBall.UpdateDeltaTime();
		if (ktWatchBall.isDone)
		{
			ktWatchBall.Reset();
			distanceLine.Hide();
			return true;
		}
		return false;
	}

	protected override void ProcessWatchShot_BallIsMidFlight()
	{
		// Cuts to a static view behind the ball, aimed at the trajectory's predicted resting
		// point.
		golfCameraManager.SetBehaviorStaticCutBehindBall(false, currentBall.GetTrajectory().GetRestingPosition());
	}

	public override bool PostShot()
	{
		// The entry count is the number of shots taken so far: 3 players, round 2, turn 1 gives 3
		// × 1 + 1 = 4.
		leaderboardUIManager.PopulateLeaderboard((uint)players.Count * (iCurrentRound - 1) + iPlayerTurn, false);
		return base.PostShot();
	}

	public override void ResetGame()
	{
		base.ResetGame();
		distanceLine.Hide();
	}
}
