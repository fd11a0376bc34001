/*
 * Drives bag mapping through the running game and checks what its setup screen, shot panel,
 * results pages and PDF export show, plus the ellipse maths behind the dispersion graphs. The
 * helpers build on one another. FillSetup starts the game and fills the setup screen. Start
 * presses the start button. The two Play helpers then add every shot and wait until the results
 * are up. Tests address UI objects by hierarchy paths built from the shared constants and read
 * game state through the Game property. The unit system is global state: PlayTwoShots sets it each
 * time it runs, and the metric test switches it back.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using UnityEngine;
using Xunit;

/// <summary>
/// Bag mapping played through the game: its setup screen, the shots a club, the results pages and
/// the PDF export, and the graph rules the pages rest on.
/// </summary>
public class BagMappingTests
{
    /// <summary>
    /// Hierarchy paths under the 2D UI root. Names ending in a slash are prefixes for child
    /// objects. The others name a view itself, for Find and activeSelf checks.
    /// </summary>
    const string Root = "_UI Root (2D)/";
    const string SetupView = Root + "BagMappingSetupView";
    const string Setup = SetupView + "/";
    const string Info = Root + "BagMappingPointInfoPanel/";
    const string Popup = Root + "BagMappingNextClubPopup/";
    const string ResultsView = Root + "BagMappingResultsView";
    const string Results = ResultsView + "/";
    const string ClubPage = Results + "_individualView/";

    /// <summary>
    /// The current game cast to the bag mapping interface. With another game type running the cast
    /// throws, so use it only after FillSetup has started a bag mapping game.
    /// </summary>
    static IBagMappingGameType Game
    {
        get { return (IBagMappingGameType)CGameManager.instance.Game; }
    }

    /// <summary>A new bag mapping game with its setup screen filled in, not yet started.</summary>
    internal static void FillSetup(string shots, string bestShots, string gap, string tolerance, params string[] clubs)
    {
        Play.Start(CGameManager.GAME_RULES_TYPE.BagMapping);
        // Clubs are clicked in the given order, and that order becomes the number shown beside
        // each club. For example, 7I then PW gives "[1] 7I" and "[2] PW".
        foreach (var club in clubs)
            Play.Click(Setup + club);
        UIHost.Type(Setup + "_shotsPerClubInput", shots);
        UIHost.Type(Setup + "_bestShotsInput", bestShots);
        UIHost.Type(Setup + "_intendedGapInput", gap);
        UIHost.Type(Setup + "_gapToleranceInput", tolerance);
    }

    internal static void Start()
    {
        // The five frames let the click be handled before the caller asserts. With a setup that
        // can't be played, the setup screen stays open and shows a message instead.
        Play.Click(Setup + "_startButton");
        Play.Frames(5);
    }

    /// <summary>7I (carries 150, 151, 148, rolls 10, 11, 9) then PW (carries 120, rolls 5), up to the results.</summary>
    static void PlaySevenIronAndWedge()
    {
        FillSetup("3", "2", "10", "2", "7I", "PW");
        Start();
        Play.Shot(150f, 10f);
        Play.Shot(151f, 11f);
        Play.Shot(148f, 9f);
        // The wait lets the last 7I shot finish so the next-club popup appears; proceeding then
        // moves play to PW.
        Play.Wait(5f);
        Play.Click(Popup + "_proceedButton");
        Play.Frames(5);
        // The third wedge shot completes the last club, and the wait lets the results view open on
        // its first overview page.
        for (int i = 0; i < 3; i++)
            Play.Shot(120f, 5f);
        Play.Wait(5f);
    }

    /// <summary>Two clubs of one shot each, intended gap 10 ± 2 in yards or metres, up to the results.</summary>
    static void PlayTwoShots(string first, float firstCarry, float firstRoll, string second, float secondCarry, float secondRoll, bool isMetric = false)
    {
        FillSetup("1", "1", "10", "2", first, second);
        // Units are set before Start, so this game's pages use the chosen system; the setting
        // stays after the test unless it is set back.
        UnitsConverter.Instance.SetMetric(isMetric);
        Start();
        Play.Shot(firstCarry, firstRoll);
        Play.Wait(5f);
        Play.Click(Popup + "_proceedButton");
        Play.Frames(5);
        Play.Shot(secondCarry, secondRoll);
        Play.Wait(5f);
    }

    static string Sprite(string path)
    {
        // Sprite name of the UISprite on the object at the path, used to compare gap icons.
        return UIHost.Find(path).GetComponent<UISprite>().spriteName;
    }

    [Fact]
    public void SetupAndPlayCountTheShotsOfEachClub()
    {
        // Two shots per club, with 7I clicked before PW; DR is left unselected and shows an empty
        // bracket.
        FillSetup("2", "1", "10", "2", "7I", "PW");
        Assert.Equal("[ ] DR", Play.Label(Setup + "DR"));
        Assert.Equal("[1] 7I", Play.Label(Setup + "7I"));
        Assert.Equal("[2] PW", Play.Label(Setup + "PW"));
        Start();
        Assert.False(UIHost.Find(SetupView).activeSelf);
        Assert.Equal("CLUB 1 OF 2: 7I", Play.Label(Info + "_pointInfoLine"));
        Assert.Equal("SHOT 1 OF 2", Play.Label(Info + "_shotNumberLine"));

        Play.Shot(150f, 10f);
        // Deleting the only shot empties the club's list and leaves the counter on shot 1.
        Play.Click(Info + "_deleteButton");
        Assert.Empty(Game.PointSetups[0].Shots);
        Assert.Equal("SHOT 1 OF 2", Play.Label(Info + "_shotNumberLine"));
        Play.Shot(150f, 10f);
        // The ten-second wait lets the replay finish; the club still holds one shot while the
        // counter moves on to shot 2.
        Play.Click(Info + "_replayButton");
        Play.Wait(10f);
        Assert.Single(Game.PointSetups[0].Shots);
        Assert.Equal("SHOT 2 OF 2", Play.Label(Info + "_shotNumberLine"));

        Play.Shot(151f, 11f);
        // The shot after a replay keeps its own carry spot, not the replay's.
        Assert.Equal(151.0, Game.PointSetups[0].Shots[1].CarryBallPosition.y, 0.5);
        // The second 7I shot completes the club, so after the wait the popup names PW as the next
        // club.
        Play.Wait(5f);
        Assert.Equal("PW", Play.Label(Popup + "_clubNameLabel"));
        Play.Click(Popup + "_proceedButton");
        Play.Frames(5);
        Assert.Equal("CLUB 2 OF 2: PW", Play.Label(Info + "_pointInfoLine"));
        Assert.Equal("SHOT 1 OF 2", Play.Label(Info + "_shotNumberLine"));

        // An unfinished game's results have one page a club and no overviews.
        var results = BagMappingResultsView.Create();
        results.Init(Game);
        results.Show();
        Play.Frames(1);
        Assert.Equal("PAGE 1 OF 2", Play.Label(Results + "_pointNumberLabel"));
        // The second page is 7I, so these pages do not follow setup order.
        Play.Click(Results + "_nextPointButton");
        Assert.Equal("CLUB 2 OF 2 : 7I", Play.Label(ClubPage + "_pointInfoLabel"));
        results.OnCloseButtonClicked();

        // SendMessage calls the HUD's SetupClicked handler by name; during play the setup view
        // opens with the shots-per-club input hidden.
        UIHost.Find(Root + "BagMappingHudView").SendMessage("SetupClicked");
        Assert.True(UIHost.Find(SetupView).activeSelf);
        Assert.False(UIHost.Find(Setup + "_shotsPerClubInput").activeInHierarchy);
        Play.AssertNoErrors();

        // The scene goes with the next-club popup in it without an error.
        Engine.LoadScene("Main");
        Play.AssertNoErrors();
    }

    [Fact]
    public void ResultsShowTheOverviewsThenEachClubSortedAndRepeatKeepsTheClubs()
    {
        PlaySevenIronAndWedge();
        // Two overview pages come first, then one page per club: 2 + 2 = 4.
        Assert.Equal("PAGE 1 OF 4", Play.Label(Results + "_pointNumberLabel"));
        Assert.Equal("SIDE VIEW: CARRY", Play.Label(Results + "_sideFinalOverview/_titleLabel"));
        Assert.Equal("AVG GAP: 29.0 YDS", Play.Label(Results + "_sideFinalOverview/_avgGapLabel"));
        Play.Click(Results + "_nextPointButton");
        Assert.Equal("TOP VIEW: CARRY", Play.Label(Results + "_topFinalOverview/_titleLabel"));
        Play.Click(Results + "_nextPointButton");
        // Club pages run from the shortest carry up: PW (120) before 7I (about 149).
        Assert.Equal("CLUB 1 OF 2 : PW", Play.Label(ClubPage + "_pointInfoLabel"));
        Play.Click(Results + "_nextPointButton");
        Assert.Equal("CLUB 2 OF 2 : 7I", Play.Label(ClubPage + "_pointInfoLabel"));
        Assert.Equal("149", Play.Label(ClubPage + "_avgDistanceValue"));
        // UIHost.Show lists each shown object as "path: [sprite]". The 7I page shows a dispersion
        // ellipse and one shot point per shot, three in all.
        Assert.Contains(Results + "_individualView/_dispersionEllipse: [dispersion_ellipse]", UIHost.Show(ResultsView));
        Assert.Equal(3, UIHost.Show(ResultsView).Count(line => line.EndsWith("[shot_point]")));

        // Three steps back reach the first overview, where the total toggle is. The toggle
        // switches the overviews and the club pages from carry to total.
        for (int i = 0; i < 3; i++)
            Play.Click(Results + "_prevPointButton");
        Play.Click(Results + "_totalToggle");
        Assert.Equal("SIDE VIEW: TOTAL", Play.Label(Results + "_sideFinalOverview/_titleLabel"));
        for (int i = 0; i < 3; i++)
            Play.Click(Results + "_nextPointButton");
        Assert.Equal("AVG TOTAL:", Play.Label(ClubPage + "_avgDistanceHeader"));
        Assert.Equal("159", Play.Label(ClubPage + "_avgDistanceValue"));

        // Closing the results opens the exit panel, whose repeat button is labelled for bag
        // mapping.
        UIHost.Find(ResultsView).SendMessage("OnCloseButtonClicked");
        Assert.Equal("REPEAT BAG MAPPING", Play.Label(Root + "GameExitPanel/_repeatGameButton"));
        Play.Click(Root + "GameExitPanel/_repeatGameButton");
        Play.Frames(5);
        Assert.False(UIHost.Find(ResultsView).activeSelf);
        // Repeat keeps the clubs in setup order, not the carry order of the results pages, and
        // clears every club's shots.
        Assert.Equal(new[] { "7I", "PW" }, Game.PointSetups.Select(p => p.ClubName));
        Assert.All(Game.PointSetups, p => Assert.Empty(p.Shots));
        Assert.Equal("CLUB 1 OF 2: 7I", Play.Label(Info + "_pointInfoLine"));
        Play.AssertNoErrors();
    }

    [Fact]
    public void ExportWritesAPdfWithTheClubsFigures()
    {
        PlaySevenIronAndWedge();
        Play.Click(Results + "_exportButton");
        Assert.Equal("EXPORTING PDF...", Play.Label(Results + "_pdfExportProgressBar"));
        // The eight-second wait lets the export finish and hide the progress bar.
        Play.Wait(8f);
        Assert.False(UIHost.Find(Results + "_pdfExportProgressBar").activeSelf);

        // Single() fails if the data folder holds no PDF or more than one.
        var file = Directory.GetFiles(Application.persistentDataPath, "*.pdf").Single();
        var reader = new PdfReader(file);
        var text = new StringBuilder();
        for (int page = 1; page <= reader.NumberOfPages; page++)
        {
            // Collects the literal strings of Tj text-showing operators from each page's raw
            // content stream. Text drawn with TJ arrays or hex strings is not picked up by this
            // pattern.
            foreach (Match match in Regex.Matches(Encoding.Latin1.GetString(reader.GetPageContent(page)), @"\((.*?)\)Tj"))
                text.AppendLine(match.Groups[1].Value);
        }
        // AppendLine may end lines with "\r\n", so the text is split on "\n" and each line is
        // trimmed.
        var lines = text.ToString().Split('\n').Select(line => line.Trim()).ToList();
        // The game's start date in long date format, upper-cased.
        Assert.Contains(Game.GameData.GameStartTime.ToString("D").ToUpper(), lines);
        Assert.Contains("AVG GAP: 29.0 YDS", lines);
        // Club headings in the PDF have no space before the colon, unlike the results page, and
        // list PW before 7I as the pages do.
        Assert.Equal(new[] { "CLUB 1 OF 2: PW", "CLUB 2 OF 2: 7I" }, lines.Where(line => line.StartsWith("CLUB ")));
        Assert.Contains("149 YDS", lines);
        Assert.Contains("159 YDS", lines);
        // 162 is the second 7I shot's 151 carry plus its 11 roll.
        Assert.Contains("162", lines);
        // The resource dictionary of page 1 must hold exactly two XObjects.
        Assert.Equal(2, reader.GetPageN(1).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Xobject).Keys.Count);
        Play.AssertNoErrors();
    }

    [Fact]
    public void OneClubHasNoGapToAverage()
    {
        var point = new BagMappingPointSetup("7I");
        point.AddShot(new BagMappingShotData(new TFlightData { carry = 150f, roll = 10f }, new Vector2(0f, 160f), new Vector2(0f, 150f)));
        // Built directly, without the UI. With one club there are no gaps between clubs, and both
        // average gaps are expected to be 0.
        var gameData = new BagMappingGameData(new[] { point }, 10f, 2f, System.DateTime.Now);
        Assert.Equal(0f, gameData.AvgCarryGAP);
        Assert.Equal(0f, gameData.AvgTotalGAP);
    }

    [Fact]
    public void TotalToggleResortsTheClubPages()
    {
        // 7I carries 150 with no roll; 8I carries 145 and rolls 10. By carry 8I comes first, by
        // total (150 against 155) 7I does.
        PlayTwoShots("7I", 150f, 0f, "8I", 145f, 10f);
        Play.Click(Results + "_nextPointButton");
        Play.Click(Results + "_nextPointButton");
        // Two steps from page 1 reach page 3, the first club page.
        Assert.Equal("8I", Play.Label(ClubPage + "_clubNameLabel"));
        Play.Click(Results + "_prevPointButton");
        Play.Click(Results + "_totalToggle");
        Play.Click(Results + "_nextPointButton");
        Assert.Equal("7I", Play.Label(ClubPage + "_clubNameLabel"));
        // This club has a single shot, and no dispersion ellipse is shown for it.
        Assert.False(UIHost.Find(ClubPage + "_dispersionEllipse").activeSelf);
        Play.AssertNoErrors();
    }

    [Theory]
    [InlineData(12f, "icon_ok")]
    [InlineData(13f, "icon_warning")]
    [InlineData(8f, "icon_ok")]
    [InlineData(7f, "icon_warning")]
    public void GapIconIsGoodWithinIntendedGapAndTolerance(float gap, string icon)
    {
        // An intended gap of 10 with tolerance 2 accepts gaps from 8 to 12 inclusive, while 7 and
        // 13 fall outside. The 8I carries 150 − gap, so it is the shorter club on page 3 and the
        // 7I is on page 4; both pages show the same icon for the gap between them.
        PlayTwoShots("7I", 150f, 0f, "8I", 150f - gap, 0f);
        Play.Click(Results + "_nextPointButton");
        Play.Click(Results + "_nextPointButton");
        Assert.Equal(icon, Sprite(ClubPage + "_gapToNextClubImage"));
        Play.Click(Results + "_nextPointButton");
        Assert.Equal(icon, Sprite(ClubPage + "_gapToPrevClubImage"));
    }

    [Fact]
    public void ClubPageGapsAreInTheCurrentUnits()
    {
        // Play.Shot takes yards and the page shows metres. 138 yd × 0.9144 = 126.2 m, shown as
        // 126. The 12 yd gap × 0.9144 = 10.97 m, shown as 11.0.
        PlayTwoShots("7I", 150f, 0f, "8I", 138f, 0f, true);
        Play.Click(Results + "_nextPointButton");
        Play.Click(Results + "_nextPointButton");
        Assert.Equal("126", Play.Label(ClubPage + "_avgDistanceValue"));
        Assert.Equal("11.0", Play.Label(ClubPage + "_gapToNextClubValue"));
        Assert.Equal("M", Play.Label(ClubPage + "_gapToNextClubUnits"));
        // Switches back so later tests run in yards.
        UnitsConverter.Instance.SetMetric(false);
    }

    [Fact]
    public void NewGameStartsFromTheSavedSetupHandednessIncluded()
    {
        // Grants the golfer orientation setting for this test; the finally block revokes it even
        // when an assertion fails.
        MembershipService.GrantForTest("Settings_GolferOrientation", true);
        try
        {
            FillSetup("1", "1", "12", "3", "PW", "7I");
            Play.Click(Setup + "_leftyToggle");
            Start();
            Play.Shot(120f);
            Play.Wait(5f);
            Play.Click(Popup + "_proceedButton");
            Play.Frames(5);
            Play.Shot(150f);
            Play.Wait(5f);
            UIHost.Find(ResultsView).SendMessage("OnCloseButtonClicked");
            // New game, unlike repeat, returns to the setup screen, which must come back filled
            // with the last game's settings, club order included.
            Play.Click(Root + "GameExitPanel/_newGameButton");
            Play.Frames(5);

            Assert.Equal("[1] PW", Play.Label(Setup + "PW"));
            Assert.Equal("[2] 7I", Play.Label(Setup + "7I"));
            Assert.Equal("1", Play.Label(Setup + "_bestShotsInput/label"));
            Assert.Equal("12", Play.Label(Setup + "_intendedGapInput/label"));
            Assert.Equal("3", Play.Label(Setup + "_gapToleranceInput/label"));
            Assert.Equal("[X] LEFT HANDED", Play.Label(Setup + "_leftyToggle"));
            Play.AssertNoErrors();
        }
        finally
        {
            MembershipService.GrantForTest("Settings_GolferOrientation", false);
        }
    }

    /// <summary>
    /// Each row breaks one rule: a single club, best shots above shots per club, a non-numeric gap,
    /// or a negative tolerance. The two gap rules share one message, so both gap rows expect the
    /// same text.
    /// </summary>
    [Theory]
    [InlineData("3", "2", "10", "2", "SELECT AT LEAST 2 CLUBS", new[] { "7I" })]
    [InlineData("3", "4", "10", "2", "SHOTS PER CLUB: 1 OR MORE; BEST SHOTS: 1 TO SHOTS PER CLUB", new[] { "7I", "PW" })]
    [InlineData("3", "2", "ten", "2", "INTENDED GAP: ABOVE 0; GAP TOLERANCE: 0 OR MORE", new[] { "7I", "PW" })]
    [InlineData("3", "2", "10", "-1", "INTENDED GAP: ABOVE 0; GAP TOLERANCE: 0 OR MORE", new[] { "7I", "PW" })]
    public void SetupThatCantBePlayedDoesNotStart(string shots, string bestShots, string gap, string tolerance, string message, string[] clubs)
    {
        FillSetup(shots, bestShots, gap, tolerance, clubs);
        Start();
        Assert.Equal(message, Play.Label(Setup + "_messageLabel"));
        // A rejected setup creates no game data, and the shot panel stays hidden.
        Assert.Null(Game.GameData);
        Assert.False(UIHost.Find(Root + "BagMappingPointInfoPanel").activeSelf);
    }

    [Fact]
    public void SetupDuringPlayKeepsTheClubCountAndTheClubsWithShots()
    {
        FillSetup("1", "1", "10", "2", "DR", "7I", "PW");
        Start();
        // Only DR gets a shot before setup is reopened mid-game.
        Play.Shot(250f);
        UIHost.Find(Root + "BagMappingHudView").SendMessage("SetupClicked");

        // DR already has a shot, so clicking it is refused and it stays club 1.
        Play.Click(Setup + "DR");
        Assert.Equal("DR HAS SHOTS AND CAN'T BE CHANGED", Play.Label(Setup + "_messageLabel"));
        Assert.Equal("[1] DR", Play.Label(Setup + "DR"));
        // Adding 5W makes four clubs, but mid-game the count must stay at the three the game
        // started with.
        Play.Click(Setup + "5W");
        Start();
        Assert.Equal("SELECT 3 CLUBS", Play.Label(Setup + "_messageLabel"));

        // Removing 5W and PW and adding 9I gets back to three clubs. 9I takes the last place, and
        // DR keeps its shot.
        Play.Click(Setup + "5W");
        Play.Click(Setup + "PW");
        Play.Click(Setup + "9I");
        Start();
        Assert.False(UIHost.Find(SetupView).activeSelf);
        Assert.Equal(new[] { "DR", "7I", "9I" }, Game.PointSetups.Select(p => p.ClubName));
        Assert.Single(Game.PointSetups[0].Shots);
        Play.AssertNoErrors();
    }

    /// <summary>
    /// Each row is a point on an ellipse with semi-axis a = 5. Row 2: 3²/25 + 4²/b² = 1 gives b =
    /// 5. Row 3: the point is 3 along x from centre (1, 2), and at 90° that offset lies on the b
    /// axis, so b = 3. Row 4: the point is 5 from the origin, and with a = 5 that gives b = 5 at
    /// any angle.
    /// </summary>
    [Theory]
    [InlineData(0f, 2f, 0f, 0f, 0f, 5f, 2f)]
    [InlineData(3f, 4f, 0f, 0f, 0f, 5f, 5f)]
    [InlineData(4f, 2f, 1f, 2f, 90f, 5f, 3f)]
    [InlineData(-0.7071068f, 4.9497475f, 0f, 0f, 45f, 5f, 5f)]
    public void CalcEllipseBPassesTheEllipseThroughThePoint(float x, float y, float cx, float cy, float angle, float a, float b)
    {
        Assert.Equal(b, EllipseTexture.CalcEllipseB(x, y, cx, cy, angle, a), 3);
    }

    /// <summary>
    /// With no rotation each point's x is 5 or more, so y²/b² = 1 − x²/a² is zero or negative and
    /// no real b exists. float.IsFinite is false for both NaN and infinity, so either result
    /// passes.
    /// </summary>
    [Theory]
    [InlineData(5f, 0f)]
    [InlineData(5f, 1f)]
    [InlineData(6f, 0f)]
    public void CalcEllipseBHasNoFiniteValueAtOrBeyondA(float x, float y)
    {
        Assert.False(float.IsFinite(EllipseTexture.CalcEllipseB(x, y, 0f, 0f, 0f, 5f)));
    }

    /// <summary>
    /// Degrees are measured from +x toward +y. A downward vector gives a negative angle, so (0, -2)
    /// gives -90 and not 270, and the vector's length does not matter.
    /// </summary>
    [Theory]
    [InlineData(1f, 0f, 0f)]
    [InlineData(1f, 1f, 45f)]
    [InlineData(0f, 1f, 90f)]
    [InlineData(-1f, 0f, 180f)]
    [InlineData(0f, -2f, -90f)]
    public void CalculateAngleGivesTheDirectionInDegrees(float x, float y, float degrees)
    {
        Assert.Equal(degrees, EllipseTexture.CalculateAngle(new Vector2(x, y)), 3);
    }

    [Fact]
    public void DrawEllipseTurnsTheLongAxisByTheCalculatedAngle()
    {
        var ellipse = new GameObject("Ellipse").AddComponent<EllipseTexture>();
        // A 100 × 100 texture holds a 40 by 10 ellipse, turned by the angle of (0, 1), 90°, and
        // offset (5, 0). The expected pixels fit an outline centred at (55, 50): points 40 above
        // it on the long axis and 10 to its right on the short axis are drawn. The point 40 to its
        // right, where an unturned ellipse would reach, stays transparent, and so does the centre
        // itself.
        ellipse.DrawEllipse(100, 100, new EllipseData(40f, 10f, EllipseTexture.CalculateAngle(new Vector2(0f, 1f)), new Vector2(5f, 0f)));
        Assert.NotEqual(0f, ellipse.Texture.GetPixel(55, 90).a);
        Assert.NotEqual(0f, ellipse.Texture.GetPixel(65, 50).a);
        Assert.Equal(0f, ellipse.Texture.GetPixel(95, 50).a);
        Assert.Equal(0f, ellipse.Texture.GetPixel(55, 50).a);
    }
}
