/*
 * Runs a target-practice challenge in which three rings around the pin, sized by difficulty, award
 * 100, 50, 25 or 0 points for where the ball ends up. SetUp scales the ring mesh and derives three
 * scoring radii from one difficulty radius. Once the simulation is complete, WatchShot measures
 * the ground distance from pin to ball, scores it once per shot and lights the hit ring by
 * swapping its material. When ktWatchBall runs out, it restores the unlit material and returns
 * true. PrepareTee and the pre-shot timer set a static user view. A single mid-flight cut per
 * turn, cleared in SetNextTurn, picks a zoomed or wide 45-degree view.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetPracticeGameType : ChallengeGameBehaviour
{
	/// <summary>
	/// Selects the ring material to show; OB_NOGLOW is the unlit set, used for misses and resets.
	/// </summary>
	private enum TARGET_RINGS
	{
		BULLSEYE,
		RING1,
		RING2,
		OB_NOGLOW
	}

	/// <summary>
	/// Outer ring radius in yards for each difficulty. The inner radii are fixed fractions of it.
	/// </summary>
	private float radiusEasy = 30f;

	private float radiusMedium = 15f;

	private float radiusHard = 7.5f;

	private const float bullseyeRadiusScalar = 0.337524f;

	private const float ring01_RadiusScalar = 0.668431f;

	private const float ring02_RadiusScalar = 1f;

	private const int pointsBullseye = 100;

	private const int pointsRing1 = 50;

	private const int pointsRing2 = 25;

	/// <summary>
	/// Scoring radii in yards, set in SetUp and compared in WatchShot.
	/// </summary>
	private float bullseyeRadiusYards;

	private float ring01_RadiusYards;

	private float ring02_RadiusYards;

	private Material ringsNoGlow;

	private Material ringsBullseyeGlow;

	private Material ringsRing1Glow;

	private Material ringsRing2Glow;

	private GameObject targetRings;

	/// <summary>
	/// Makes scoring run only on the first complete-simulation frame of a shot, until
	/// ResetTargetRings clears it.
	/// </summary>
	private bool isTargetRingsGlowing;

	/// <summary>
	/// Counts down preShotTimeSeconds (5 s) from each PrepareTee; TakeShot advances it.
	/// </summary>
	private CKitchenTimer ktPreShotTimer;

	private float preShotTimeSeconds = 5f;

	/// <summary>
	/// Set by the single mid-flight camera cut of a turn and cleared in SetNextTurn.
	/// </summary>
	private bool lateShotCutComplete;

	protected override CGolfCamera.CAMERA_BEHAVIOR DefaultCameraBehavior => CGolfCamera.CAMERA_BEHAVIOR.CAMERA_45_DEGREES;

	public TargetPracticeGameType(float watchBallTimeSeconds, float winnerScreenTimeSeconds)
	{
		PinManager component = pin.GetComponent<PinManager>();
		if (component != null)
		{
			component.theGreen.SetActive(false);
			component.yardMarkers.SetActive(false);
			component.pinAndFlag.SetActive(true);
			component.targetRings.SetActive(true);
			component.SetToggleToPin();
		}
		// The four ring materials are loaded once here; TargetRingGlow only switches between them.
		ringsNoGlow = Resources.Load("Targets/TargetEmpty", typeof(Material)) as Material;
		ringsBullseyeGlow = Resources.Load("Targets/TargetBullseye", typeof(Material)) as Material;
		ringsRing1Glow = Resources.Load("Targets/TargetRing01", typeof(Material)) as Material;
		ringsRing2Glow = Resources.Load("Targets/TargetRing02", typeof(Material)) as Material;
		// This lookup requires the pin to carry a PinManager.
		targetRings = pin.GetComponent<PinManager>().targetRings;
		ktWatchBall.OverideTimerToWaitValue(watchBallTimeSeconds);
		ktWatchWinnerScreen.OverideTimerToWaitValue(winnerScreenTimeSeconds);
		ktPreShotTimer = new CKitchenTimer(preShotTimeSeconds);
		golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_45_DEGREES);
		_challengeOptions.gameObject.SetActive(true);
	}

	public override void SetUp()
	{
		base.SetUp();
		totalRoundsToPlay = (uint)_challengeOptions.GetNumberOfRounds();
		// A difficulty not matched in ReturnDifficultyRadius yields 0, which makes every scoring
		// radius 0.
		float num = ReturnDifficultyRadius(_challengeOptions.GetDifficultyTarget());
		float yardsToPin = _challengeOptions.GetYardsToPin();
		MovePinToDistance(yardsToPin);
		scoreCard.SetUp(totalRoundsToPlay, players, CGameScoreCard.POINTS_TYPE.POINTS, yardsToPin);
		leaderboardUIManager.SetupUILeaderboard((uint)_challengeOptions.playersPlaying, true, totalRoundsToPlay);
		// The mesh scale is the ring diameter in metres: a medium radius of 15 yd gives 15 × 2 ×
		// 0.9144 = 27.432.
		float num2 = num * 2f * 0.9144f;
		targetRings.transform.localScale = new Vector3(num2, num2, num2);
		ResetTargetRings();
		// For a 15 yd radius, the bullseye is about 5.063 yd, ring 1 about 10.026 yd and ring 2 15
		// yd.
		bullseyeRadiusYards = num * 0.337524f;
		ring01_RadiusYards = num * 0.668431f;
		ring02_RadiusYards = num * 1f;
		uiPillPanel.SetUp(CGameManager.GAME_RULES_TYPE.Bullseye);
		TracerManager.instance.SetIncludeBallsOnTeeOrFlight(true);
		uiDialsHUD.SetActive(false);
	}

	public override void StartActivity()
	{
		base.StartActivity();
		if (activity != null)
		{
			activity.DistanceToTarget = _challengeOptions.GetYardsToPin();
			activity.IsDirty = true;
			DatabaseManager.InsertOrUpdate(activity);
		}
	}

	public override bool PrepareTee()
	{
		base.PrepareTee();
		TracerManager.instance.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.NONE);
		if (!UI_PreShot.instance.isActive)
		{
			UI_PreShot.instance.SetActive(true);
			IList<float> trackSheetScores = scoreCard.GetTrackSheetScores(players[(int)iPlayerTurn - 1].playerName);
			UI_PreShot.instance.SetScoresForRoundsAndTurns(players[(int)iPlayerTurn - 1].playerName, trackSheetScores, (int)totalRoundsToPlay, CGameScoreCard.POINTS_TYPE.POINTS, iCurrentRound);
		}
		if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
		{
			int num = players.Count;
			if (players.Count > 3)
			{
				num = 3;
			}
			for (int i = 0; i < num; i++)
			{
				// Shows up to three players by winning rank, each with their highest score from
				// CGameScoreCard.instance plus " PTS". No row is blanked here.
				string playerNameByWinningRank = scoreCard.GetPlayerNameByWinningRank((uint)(i + 1));
				float highestScoreByPlayer = CGameScoreCard.instance.GetHighestScoreByPlayer(playerNameByWinningRank);
				string text = highestScoreByPlayer + " PTS";
				uiMiniScoreBoard.UpdateDataRow(i, 1, playerNameByWinningRank);
				uiMiniScoreBoard.UpdateDataRow(i, 2, text);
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
				uiMiniScoreBoard.UpdateDataRow(j, 1, dateAtLeaderboardPlace);
				float playerScoreAtLeaderboardPlace = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(j + 1));
				string text2 = playerScoreAtLeaderboardPlace + " PTS";
				uiMiniScoreBoard.UpdateDataRow(j, 2, text2);
			}
		}
		DoPillPreShot(true);
		// Sets the static user view and restarts the pre-shot countdown.
		golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);
		ktPreShotTimer.Reset();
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
		// While base.TakeShot is false, the timer advances each call; after 5 s the static user
		// perspective is set again.
		ktPreShotTimer.UpdateDeltaTime();
		if (ktPreShotTimer.isDone)
		{
			golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_STATIC_USER_PERSPECTIVE);
		}
		return false;
	}

	public override bool WatchShot()
	{
		// Distance on the ground plane only (x and z), ignoring height; × 1.09361 turns metres
		// into yards.
		Vector2 vector = new Vector2(pin.transform.position.x, pin.transform.position.z) - new Vector2(currentBall.transform.position.x, currentBall.transform.position.z);
		float num = vector.magnitude * 1.09361f;
		if (CSimulationManager.instance.isSimulationComplete)
		{
			// Scoring, the ring glow and the fade run only once per shot.
			if (!isTargetRingsGlowing)
			{
				DoPillPostShot(true);
				uiDialsHUD.SetActive(true);
				isTargetRingsGlowing = true;
				PanelFade.instance.FadeIn();
				int num2 = 0;
				// Comparisons are strict, so a ball exactly on a boundary falls into the next band
				// out. For a 15 yd radius, 7 yd scores 50 and 15 yd scores 0.
				if (num < ring02_RadiusYards)
				{
					if (num < ring01_RadiusYards)
					{
						if (num < bullseyeRadiusYards)
						{
							num2 = 100;
							TargetRingGlow(TARGET_RINGS.BULLSEYE);
						}
						else
						{
							num2 = 50;
							TargetRingGlow(TARGET_RINGS.RING1);
						}
					}
					else
					{
						num2 = 25;
						TargetRingGlow(TARGET_RINGS.RING2);
					}
				}
				else
				{
					TargetRingGlow(TARGET_RINGS.OB_NOGLOW);
				}
				lastShotScore = num2;
				scoreCard.AddTrackSheetScore(iCurrentRound - 1, iPlayerTurn - 1, num2);
				// The leaderboard is filled here at scoring time, using the shots-so-far count.
				leaderboardUIManager.PopulateLeaderboard((uint)players.Count * (iCurrentRound - 1) + iPlayerTurn, true);
				UpdateChallengeScore(num2);
			}
			// After scoring, the result stays up until ktWatchBall is done. Then the rings are
			// unlit, the guard is cleared, the timer is reset and true is returned.
			ktWatchBall.UpdateDeltaTime();
			if (ktWatchBall.isDone)
			{
				ResetTargetRings();
				ktWatchBall.Reset();
				return true;
			}
		}
		// Cuts only once per turn, at the trajectory's IsMidFlight(0.6f) point.
		if (currentBall.GetTrajectory().IsMidFlight(0.6f) && !lateShotCutComplete)
		{
			lateShotCutComplete = true;
			// The zoomed view is used when the predicted resting point is closer to the pin than
			// ring02_RadiusYards, with metres turned into yards. Otherwise the wider 45-degree view is used.
			if ((currentBall.GetTrajectory().GetRestingPosition() - pin.transform.position).magnitude * 1.09361f < ring02_RadiusYards)
			{
				golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_45_DEGREES_ZOOM);
				golfCameraManager.LookAtTarget(true);
			}
			else
			{
				golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_45_DEGREES);
				golfCameraManager.LookAtTarget(true);
			}
		}
		return false;
	}

	public override bool SetNextTurn()
	{
		// Clears the cut flag before the base advances the turn, so the next shot can cut again.
		lateShotCutComplete = false;
		return base.SetNextTurn();
	}

	private float ReturnDifficultyRadius(GameTypeTarget.TARGET_DIFFICULTY difficulty)
	{
		// Any difficulty not matched below returns 0.
		float result = 0f;
		switch (difficulty)
		{
		case GameTypeTarget.TARGET_DIFFICULTY.EASY:
			result = radiusEasy;
			break;
		case GameTypeTarget.TARGET_DIFFICULTY.MEDIUM:
			result = radiusMedium;
			break;
		case GameTypeTarget.TARGET_DIFFICULTY.HARD:
			result = radiusHard;
			break;
		}
		return result;
	}

	private void ResetTargetRings()
	{
		// Unlights the rings and clears the guard, so the next shot is scored.
		TargetRingGlow(TARGET_RINGS.OB_NOGLOW);
		isTargetRingsGlowing = false;
	}

	private void TargetRingGlow(TARGET_RINGS whichRing)
	{
		// Each call fetches the rings' MeshRenderer and replaces its material.
		switch (whichRing)
		{
		case TARGET_RINGS.OB_NOGLOW:
			targetRings.GetComponent<MeshRenderer>().material = ringsNoGlow;
			break;
		case TARGET_RINGS.BULLSEYE:
			targetRings.GetComponent<MeshRenderer>().material = ringsBullseyeGlow;
			break;
		case TARGET_RINGS.RING1:
			targetRings.GetComponent<MeshRenderer>().material = ringsRing1Glow;
			break;
		case TARGET_RINGS.RING2:
			targetRings.GetComponent<MeshRenderer>().material = ringsRing2Glow;
			break;
		}
	}
}
