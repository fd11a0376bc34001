/*
 * Runs a long-drive challenge. The constructor hides the pin, flag, green and target rings and
 * shows the yard markers. SetUp reads the round count and a field width from the challenge options
 * and scores in yards. A shot scores carry plus roll from the most recent stored flight, each
 * converted by UnitsConverter and rounded, but only when the ball ends up within the field width
 * on either side of the yard markers' x position; otherwise it scores 0. ProcessWatchShot_Common
 * sets a follow-behind-ball camera, and the mid-flight hook does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class LongDriveGameType : ChallengeGameBehaviour
{
	/// <summary>
	/// Width on each side of the centre line, in yards, taken from the long-drive difficulty
	/// truncated to an int. WatchShot converts it to world units.
	/// </summary>
	private float fieldWidthYards;

	/// <summary>
	/// Tracked "YardLinePrefab" object. Its x position is the centre of the in-bounds test in
	/// WatchShot.
	/// </summary>
	private GameObject yardMarkers;

	public LongDriveGameType(float watchBallTimeSeconds, float winnerScreenTimeSeconds)
	{
		ktWatchBall.OverideTimerToWaitValue(watchBallTimeSeconds);
		ktWatchWinnerScreen.OverideTimerToWaitValue(winnerScreenTimeSeconds);
		yardMarkers = CManagerTrackedGameObjects.instance.FindGameObject("YardLinePrefab");
		PinManager component = pin.GetComponent<PinManager>();
		if (component != null)
		{
			component.pinAndFlag.SetActive(false);
			component.theGreen.SetActive(false);
			component.targetRings.SetActive(false);
			component.yardMarkers.SetActive(true);
			component.SetToggleToPin();
			component.SetToggleToMarkers();
		}
		_challengeOptions.gameObject.SetActive(true);
	}

	public override void SetUp()
	{
		base.SetUp();
		totalRoundsToPlay = (uint)_challengeOptions.GetNumberOfRounds();
		fieldWidthYards = (int)_challengeOptions.GetDifficultyLongDrive();
		// Passes 0 as the pin distance; the pin is hidden in this mode.
		scoreCard.SetUp(totalRoundsToPlay, players, CGameScoreCard.POINTS_TYPE.YARDS, 0f);
		leaderboardUIManager.SetupUILeaderboard((uint)_challengeOptions.playersPlaying, true, totalRoundsToPlay);
		uiPillPanel.SetUp(CGameManager.GAME_RULES_TYPE.LongDrive);
		TracerManager.instance.SetIncludeBallsOnTeeOrFlight(true);
		uiDialsHUD.SetActive(false);
	}

	public override bool PrepareTee()
	{
		base.PrepareTee();
		TracerManager.instance.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.NONE);
		// Fills the pre-shot panel only when it is not already showing, using the current player's
		// track sheet. iPlayerTurn is 1-based.
		if (!UI_PreShot.instance.isActive)
		{
			UI_PreShot.instance.SetActive(true);
			IList<float> trackSheetScores = scoreCard.GetTrackSheetScores(players[(int)iPlayerTurn - 1].playerName);
			UI_PreShot.instance.SetScoresForRoundsAndTurns(players[(int)iPlayerTurn - 1].playerName, trackSheetScores, (int)totalRoundsToPlay, CGameScoreCard.POINTS_TYPE.YARDS, iCurrentRound);
		}
		// In multiplayer, shows at most three places and blanks rows with negative scores. Scores
		// appear raw, followed by the current short distance unit.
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
				string value = $"{playerScoreAtLeaderboardPlace} {UnitsConverter.CurrentDistanceUnitsShort}";
				uiMiniScoreBoard.UpdateDataRow(i, 1, playerNameAtLeaderboardPlace);
				uiMiniScoreBoard.UpdateDataRow(i, 2, value);
			}
		}
		else
		{
			for (int j = 0; j < 3; j++)
			{
				string dateAtLeaderboardPlace = scoreCard.GetDateAtLeaderboardPlace((uint)(j + 1));
				if (dateAtLeaderboardPlace == "InvalidEntry")
				{
					uiMiniScoreBoard.UpdateDataRow(j, 1, string.Empty);
					uiMiniScoreBoard.UpdateDataRow(j, 2, string.Empty);
					continue;
				}
				// In single player, each row is prefixed with its place, such as "2. " before the
				// date.
				uiMiniScoreBoard.UpdateDataRow(j, 1, j + 1 + ". " + dateAtLeaderboardPlace);
				uiMiniScoreBoard.UpdateDataRow(j, 2, $"{scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(j + 1))} {UnitsConverter.CurrentDistanceUnitsShort}");
			}
		}
		uiDialsHUD.SetActive(false);
		uiClubSelect.SetActive(true);
		return true;
	}

	public override bool TakeShot()
	{
		if (base.TakeShot())
		{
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
			TFlightData mostRecentFlight = CFlightDataStorage.instance.GetMostRecentFlight();
			float distance = UnitsConverter.Instance.GetDistance(mostRecentFlight.carry);
			float distance2 = UnitsConverter.Instance.GetDistance(mostRecentFlight.roll);
			// Carry and roll are rounded separately before adding: carry 201.6 and roll 14.4 give
			// 202 + 14 = 216.
			float num = Mathf.RoundToInt(distance) + Mathf.RoundToInt(distance2);
			// The ball's x must lie strictly inside marker x ± fieldWidthYards × 0.9144 (metres
			// per yard); a width of 20 gives ±18.288. A ball exactly on that limit scores 0.
			if (currentBall.gameObject.transform.position.x < yardMarkers.gameObject.transform.position.x + (float)fieldWidthYards * 0.9144f && currentBall.gameObject.transform.position.x > yardMarkers.gameObject.transform.position.x - (float)fieldWidthYards * 0.9144f)
			{
				scoreCard.AddTrackSheetScore(iCurrentRound - 1, iPlayerTurn - 1, num);
			}
			else
			{
				num = 0f;
				scoreCard.AddTrackSheetScore(iCurrentRound - 1, iPlayerTurn - 1, 0f);
			}
			// The zeroed score also goes to lastShotScore and the challenge score.
			lastShotScore = num;
			UpdateChallengeScore(num);
			return true;
		}
		if (CSimulationManager.instance.isSimulationComplete)
		{
			// Until base.WatchShot reports true, the post-shot pill (flag false) and the dials are
			// shown once the simulation is done.
			DoPillPostShot(false);
			uiDialsHUD.SetActive(true);
		}
		return false;
	}

	/// <summary>
	/// Empty override: this mode does nothing in the mid-flight hook.
	/// </summary>
	protected override void ProcessWatchShot_BallIsMidFlight()
	{
	}

	protected override void ProcessWatchShot_Common()
	{
		golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_FOLLOW_BEHIND_BALL);
	}

	public override bool PostShot()
	{
		// Uses the same shots-so-far count: 4 players, round 3, turn 2 gives 4 × 2 + 2 = 10.
		leaderboardUIManager.PopulateLeaderboard((uint)players.Count * (iCurrentRound - 1) + iPlayerTurn, true);
		return base.PostShot();
	}
}
