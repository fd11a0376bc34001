/*
 * Plays the closest-to-pin, long drive and target challenges through their settings page and
 * checks the scoreboards, leaderboards, stored shots and exit panel. The score card's ranking and
 * score formatting are also tested directly, without the UI. Callers pick the game type with
 * Play.Start before StartChallenge types the settings fields and presses start. The unit choice is
 * global, so the formatting test restores yards in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;
using Xunit;

public class ChallengeTests
{
    const string Root = "_UI Root (2D)/";
    const string Page = Root + "Panel_UI_ChallengeSettings/_page/";
    const string Board = Root + "Leaderboard/";
    const string ExitPanel = Root + "GameExitPanel/";

    static void Type(string field, string text)
    {
        UIHost.Type(Page + field, text);
    }

    /// <summary>
    /// fieldsAndValues alternates a field name with the text to type, as in ("Rounds", "2"); with
    /// no arguments the challenge starts from the page's current values.
    /// </summary>
    static void StartChallenge(params string[] fieldsAndValues)
    {
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
            Type(fieldsAndValues[i], fieldsAndValues[i + 1]);
        Play.Click(Page + "StartButton");
        Play.Frames(5);
    }

    [Fact]
    public void ClosestToPinRanksTwoPlayersAndPlaysAgain()
    {
        Play.Start(CGameManager.GAME_RULES_TYPE.ClosestToPin);
        StartChallenge("Players", "2", "Rounds", "2", "YardsToPin", "100");
        // 100 yards to the pin places it at z = 100 × 0.9144 = 91.44 m.
        Assert.Equal(91.44f, CManagerTrackedGameObjects.instance.FindGameObject("Pin").transform.position.z, 2);

        Play.Shot(98f, offline: 2f);
        Play.Shot(95f, offline: -1f);
        // The figures match the straight distance from the pin with no roll, in feet and whole
        // inches. Player1 is 2 yd short and 2 offline: √8 = 2.83 yd = 8 ft 5.8 in, shown as 8 FT 5
        // IN. Player2 is 5 short and 1 offline: √26 = 5.10 yd = 15 ft 3.6 in, shown as 15 FT 3 IN.
        Assert.Equal("Player1  8 FT 5 IN", Play.Label(Root + "Panel_MiniScoreBoard/Row1"));
        Assert.Equal("Player2  15 FT 3 IN", Play.Label(Root + "Panel_MiniScoreBoard/Row2"));
        Assert.Equal("Player1", Play.Label(Root + "UI_PreShot/PlayerName"));
        Assert.Equal("R1: 8 FT 5 IN   R2: -", Play.Label(Root + "UI_PreShot/_scores"));

        Play.Shot(101f);
        Play.Shot(90f, offline: 10f);
        // Every shot is a leaderboard row, best first. Player1's 1-yard miss, 3 FT 0 IN, is place
        // 1. Player2's 10 short and 10 offline, √200 = 14.14 yd = 42 ft 5 in, is place 4. Marker
        // lines are sorted so the check does not depend on listing order.
        var shown = UIHost.Show();
        Assert.Contains(Board + "_winner: WINNER: Player1", shown);
        Assert.Contains(Board + "_rows/Place1: 1. Player1  3 FT 0 IN", shown);
        Assert.Contains(Board + "_rows/Place4: 4. Player2  42 FT 5 IN", shown);
        Assert.Equal(new[] { "GolfBall/_marker: P1", "GolfBall/_marker: P2" }, shown.Where(l => l.StartsWith("GolfBall")).OrderBy(l => l));

        // Play again goes through the exit panel; repeating clears the board rows, the ball
        // markers, the scoreboard and the round scores.
        Play.Click(Board + "_playAgainButton");
        Play.Click(ExitPanel + "_repeatGameButton");
        Play.Wait(5f);
        Assert.DoesNotContain(UIHost.Show(), l => l.StartsWith(Board + "_rows") || l.StartsWith("GolfBall/_marker"));
        Assert.Equal(string.Empty, Play.Label(Root + "Panel_MiniScoreBoard/Row1"));
        Assert.Equal("ROUND 1 OF 2", Play.Label(Root + "UI_PreShot/_round"));
        Assert.Equal("R1: -   R2: -", Play.Label(Root + "UI_PreShot/_scores"));
        Play.AssertNoErrors();
    }

    [Fact]
    public void LongDriveScoresDrivesInsideTheFieldAndStoresASignedInPlayersScores()
    {
        Play.Start(CGameManager.GAME_RULES_TYPE.LongDrive);
        // The signed-in player's name replaces the default player name on the board.
        SignInService.SignIn("Ann", "Lee");
        StartChallenge("Rounds", "2", "FieldWidth", "20");

        Play.Shot(250.6f, roll: 10.6f, offline: 5f);
        // The latest flight's esnShotId is the key used to read the stored Shot back from the
        // database.
        int inside = CFlightDataStorage.instance.GetMostRecentFlight().esnShotId;
        Assert.Equal("R1: 262 YDS   R2: -", Play.Label(Root + "UI_PreShot/_scores"));
        // Offline equal to the field width counts as outside the field, and the drive is stored
        // with score 0.
        Play.Shot(260f, offline: 20f);
        int onTheEdge = CFlightDataStorage.instance.GetMostRecentFlight().esnShotId;

        Assert.Equal(262f, DatabaseManager.Get<Shot>(inside).Score);
        Assert.Equal(0f, DatabaseManager.Get<Shot>(onTheEdge).Score);
        Assert.Equal("1. Ann Lee  262 YDS", Play.Label(Board + "_rows/Place1"));
        Assert.Equal("2. Ann Lee  0 YDS", Play.Label(Board + "_rows/Place2"));
        // With a single player there is no winner, and the board reads GAME OVER.
        Assert.Equal("GAME OVER", Play.Label(Board + "_winner"));

        // Exiting ends the game: no current game and no leaderboard objects remain.
        Play.Click(Board + "Panel_UI_ChallengesLBandExit/ExitButton");
        Play.Click(ExitPanel + "_exitButton");
        Play.Frames(2);
        Assert.Null(CGameManager.instance.Game);
        Assert.DoesNotContain(UIHost.Show(), l => l.StartsWith(Board));
        Play.AssertNoErrors();
    }

    /// <summary>
    /// Difficulty clicks from MEDIUM: one gives HARD, two EASY.
    /// </summary>
    [Theory]
    [InlineData(2, 30f, 125f, 25, "TargetRing02")]
    [InlineData(0, 15f, 142f, 50, "TargetRing01")]
    [InlineData(1, 7.5f, 148f, 100, "TargetBullseye")]
    [InlineData(1, 7.5f, 142f, 0, "TargetEmpty")]
    public void TargetPracticeScoresTheRingTheBallStopsIn(int difficultyClicks, float radius, float carry, int points, string glow)
    {
        Play.Start(CGameManager.GAME_RULES_TYPE.Bullseye);
        for (int i = 0; i < difficultyClicks; i++)
            Play.Click(Page + "Difficulty");
        StartChallenge("Rounds", "1");
        var rings = CManagerTrackedGameObjects.instance.FindGameObject("targetRings");
        // The ring scale is the diameter in metres: radius in yards × 2 × 0.9144. For example, 15
        // yd gives 27.43.
        Assert.Equal(radius * 2f * 0.9144f, rings.transform.localScale.x, 3);

        // Carry 142 lands in ring 01 at medium (radius 15) but misses every ring at hard (radius
        // 7.5), so the score depends on ring size as well as carry.
        LaunchMonitor.Send(new LaunchMonitorFlight { Carry = carry, ApexHeight = 25f, FlightTime = 5f });
        Play.Wait(6f);
        // The material name shows which ring glows.
        Assert.Equal(glow, rings.GetComponent<MeshRenderer>().material.name);
        Assert.Equal("1. Player1  " + points + " PTS", Play.Label(Board + "_rows/Place1"));
        Play.AssertNoErrors();
    }

    [Fact]
    public void SettingsKeepTypedNumbersInRangeAndANewChallengeReturnsToThem()
    {
        Play.Start(CGameManager.GAME_RULES_TYPE.LongDrive);
        // Entries out of range or not numeric: 9 players is held to 4 and a field width of 0 to 1,
        // while the text "two" leaves rounds at 3.
        Type("Players", "9");
        Type("Rounds", "two");
        Type("FieldWidth", "0");
        // Clicking a player's row makes that player left handed; the other players stay right
        // handed.
        Play.Click(Page + "Player3");
        var shown = UIHost.Show(Root + "Panel_UI_ChallengeSettings");
        Assert.Contains(Page + "Players/label: 4", shown);
        Assert.Contains(Page + "Rounds/label: 3", shown);
        Assert.Contains(Page + "FieldWidth/label: 1", shown);
        Assert.Contains(Page + "Player3: PLAYER 3: LEFT HANDED", shown);
        Assert.Contains(Page + "Player4: PLAYER 4: RIGHT HANDED", shown);
        // Long drive has no pin distance field.
        Assert.DoesNotContain(shown, l => l.StartsWith(Page + "YardsToPin"));

        StartChallenge();
        Assert.False(CGameManager.instance.Game.IsSinglePlayer);
        Assert.Equal("Player1", Play.Label(Root + "NextPlayerPopUp/_player"));
        // New game from the pause menu goes back to the settings page with the last player count,
        // and the game waits to be started again.
        Play.Click(Root + "PauseButton");
        Play.Click(ExitPanel + "_newGameButton");
        Play.Frames(2);
        Assert.True(UIHost.Find(Page + "StartButton").activeInHierarchy);
        Assert.Contains(Page + "Players/label: 4", UIHost.Show(Root + "Panel_UI_ChallengeSettings"));
        Assert.False(CGameManager.instance.Game.IsReadyForGameStart);
        Play.AssertNoErrors();
    }

    [Fact]
    public void RepeatDuringPlayStartsAgainFromTheFirstTurn()
    {
        Play.Start(CGameManager.GAME_RULES_TYPE.LongDrive);
        StartChallenge("Players", "2", "Rounds", "2");
        Play.Shot(250f);
        // With two players, the turn passes to Player2 after the first shot.
        Assert.Equal("Player2", Play.Label(Root + "UI_PreShot/PlayerName"));

        Play.Click(Root + "PauseButton");
        // Repeat mid-game goes back to Player1 in round 1, with no scores.
        Play.Click(ExitPanel + "_repeatGameButton");
        Play.Frames(5);
        Assert.Equal("Player1", Play.Label(Root + "UI_PreShot/PlayerName"));
        Assert.Equal("ROUND 1 OF 2", Play.Label(Root + "UI_PreShot/_round"));
        Assert.Equal("R1: -   R2: -", Play.Label(Root + "UI_PreShot/_scores"));
        Play.AssertNoErrors();
    }

    [Theory]
    [InlineData(CGameScoreCard.POINTS_TYPE.INCHES, "Player2", 1f, "Player1")]
    [InlineData(CGameScoreCard.POINTS_TYPE.YARDS, "Player1", 5f, "Player2")]
    [InlineData(CGameScoreCard.POINTS_TYPE.POINTS, "Player1", 5f, "Player2")]
    public void ScoreCardRanksBestFirstForItsPointsType(CGameScoreCard.POINTS_TYPE pointsType, string first, float best, string second)
    {
        var card = new CGameScoreCard();
        var players = new List<CPlayer>
        {
            new CPlayer { playerName = "Player1" }, new CPlayer { playerName = "Player2" }, new CPlayer { playerName = "Player3" }
        };
        // Two rounds for three players. AddTrackSheetScore takes a round, a player index and a
        // score, as GetTrackSheetScores("Player2") = [1, 3] shows. Player3 never scores.
        card.SetUp(2, players, pointsType, 150f);
        card.AddTrackSheetScore(0, 0, 5f);
        card.AddTrackSheetScore(0, 1, 1f);
        card.AddTrackSheetScore(1, 1, 3f);

        // The leaderboard ranks single scores, not players. INCHES puts the lowest first (1, 3,
        // 5), while YARDS and POINTS put the highest first (5, 3, 1), so place 2 is Player2's 3
        // either way.
        Assert.Equal(first, card.GetPlayerNameAtLeaderboardPlace(1));
        Assert.Equal(best, card.GetPlayerScoreAtLeaderboardPlace(1));
        Assert.Equal(3f, card.GetPlayerScoreAtLeaderboardPlace(2));
        // Winning rank orders players; a player with no scores ranks last and has a highest score
        // of 0.
        Assert.Equal(first, card.GetPlayerNameByWinningRank(1));
        Assert.Equal(second, card.GetPlayerNameByWinningRank(2));
        Assert.Equal("Player3", card.GetPlayerNameByWinningRank(3));
        Assert.Equal(new[] { 1f, 3f }, card.GetTrackSheetScores("Player2"));
        Assert.Equal(0f, card.GetHighestScoreByPlayer("Player3"));
        // Place 4 is past the three scores, so it shows a negative score and the date
        // InvalidEntry.
        Assert.True(card.GetPlayerScoreAtLeaderboardPlace(4) < 0f);
        Assert.Equal("InvalidEntry", card.GetDateAtLeaderboardPlace(4));

        // Reset empties the leaderboard and sets every track-sheet score back to a negative value.
        card.ResetLeaderboard();
        Assert.Equal("InvalidEntry", card.GetDateAtLeaderboardPlace(1));
        Assert.All(card.GetTrackSheetScores("Player2"), score => Assert.True(score < 0f));
    }

    /// <summary>
    /// Scores are given in yards. INCHES becomes feet and whole inches (1.52 yd = 4 ft 6.7 in) or
    /// metres with two decimals (2.236 × 0.9144 = 2.04 m). YARDS scores keep their number and take
    /// the current unit label. POINTS ignores the unit setting.
    /// </summary>
    [Theory]
    [InlineData(CGameScoreCard.POINTS_TYPE.INCHES, false, 1.52f, "4 FT 6 IN")]
    [InlineData(CGameScoreCard.POINTS_TYPE.INCHES, true, 2.236f, "2.04 M")]
    [InlineData(CGameScoreCard.POINTS_TYPE.YARDS, false, 271f, "271 YDS")]
    [InlineData(CGameScoreCard.POINTS_TYPE.YARDS, true, 248f, "248 M")]
    [InlineData(CGameScoreCard.POINTS_TYPE.POINTS, true, 25f, "25 PTS")]
    public void FormattedScoresCarryTheirUnits(CGameScoreCard.POINTS_TYPE pointsType, bool isMetric, float score, string expected)
    {
        UnitsConverter.Instance.SetMetric(isMetric);
        try
        {
            Assert.Equal(expected, CGameScoreCard.GetFormattedScoreWithUnits(score, pointsType));
        }
        finally
        {
            UnitsConverter.Instance.SetMetric(false);
        }
    }
}
