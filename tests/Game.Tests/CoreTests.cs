/*
 * Tests the shot converter and full bag-mapping games, run through the engine. GameFlowTests fills
 * the setup, optionally signs in and starts the game. It then drives the game with launch-monitor
 * flights, fixed-frame waits and clicks on scene paths, and finally reads the stored Activity and
 * Shot rows. Without a sign-in nothing is stored, and a flight counts only after the game's watch
 * time has passed.
 */
using System.Linq;
using Converters;
using Data;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void ConverterKeepsTheFlightValuesBothWays()
    {
        Engine.DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "golf-tests", System.Guid.NewGuid().ToString("N"));
        var flight = new TFlightData
        {
            esnShotId = 7, carry = 150.6f, roll = 10.6f, offline = -3.2f, side = 2.5f, sideSpin = -400f, backSpin = 6100f,
            totalSpeedMPH = 118f, launchAngle = 17f, clubSpeed = 84f, maxHeight = 28f, travelTime = 5.5f, clubName = "7I", isLefty = true
        };
        var converter = new ShotFlightDataConverter();

        Shot shot = converter.Convert(flight);
        // 162 is 151 + 11, the result of rounding carry and roll separately before adding them;
        // rounding the raw sum 161.2 would give 161.
        Assert.Equal(162, shot.TotalDistance);
        Assert.Equal("L", shot.Dexterity);
        Assert.Equal(2.5f, shot.HorizontalLaunchAngle);

        TFlightData back = converter.Convert(shot);
        Assert.Equal(7, back.esnShotId);
        Assert.True(back.isLefty);
        // All eleven floats are compared exactly, so the round trip must keep each value unrounded
        // even though TotalDistance was rounded.
        Assert.Equal(new[] { 150.6f, 10.6f, -3.2f, 2.5f, -400f, 6100f, 118f, 17f, 84f, 28f, 5.5f },
            new[] { back.carry, back.roll, back.offline, back.side, back.sideSpin, back.backSpin, back.totalSpeedMPH, back.launchAngle, back.clubSpeed, back.maxHeight, back.travelTime });
        Assert.Equal("7I", back.clubName);

        // The same flight is reused with only handedness and id changed, to check the right-handed
        // mapping.
        flight.isLefty = false;
        flight.esnShotId = 8;
        Assert.Equal("R", converter.Convert(flight).Dexterity);
    }
}

public class GameFlowTests
{
    const string Info = "_UI Root (2D)/BagMappingPointInfoPanel/";
    const string Results = "_UI Root (2D)/BagMappingResultsView";

    /// <summary>
    /// Sends a flight without waiting, unlike Play.Shot, which follows each flight with a
    /// ten-second wait.
    /// </summary>
    static void SendFlight(float carry, float roll = 0f, float offline = 0f)
    {
        LaunchMonitor.Send(new LaunchMonitorFlight { Carry = carry, Roll = roll, Offline = offline, ApexHeight = 25f, FlightTime = 5f });
    }

    [Fact]
    public void ASignedInPlayersGameIsRecordedWithItsShots()
    {
        BagMappingTests.FillSetup("1", "1", "10", "2", "7I", "PW");
        var user = SignInService.SignIn("Ann", "Lee");
        BagMappingTests.Start();
        Play.Shot(150.6f, roll: 10.6f, offline: -3f);
        Play.Wait(5f);
        Play.Click("_UI Root (2D)/BagMappingNextClubPopup/_proceedButton");
        Play.Frames(5);
        Play.Shot(120f, roll: 5f, offline: 2f);
        Play.Wait(5f);
        UIHost.Find(Results).SendMessage("OnCloseButtonClicked");
        Play.Click("_UI Root (2D)/GameExitPanel/_exitButton");

        var activities = DatabaseManager.GetAll<Activity>();
        var game = Assert.Single(activities, a => a.ParentId == 0);
        // The third and fourth setup values become the game's IntendedGap and GapTolerance, stored
        // as JSON with escaped quotes.
        Assert.Equal("{\\\"IntendedGap\\\":\\\"10\\\",\\\"GapTolerance\\\":\\\"2\\\"}", game.AdditionalData);
        var clubs = activities.Where(a => a.ParentId == game.Id).ToList();
        Assert.Equal(2, clubs.Count);
        Assert.All(clubs, a => Assert.Equal((103, 202), (a.TypeId, a.SubTypeId)));

        var shots = DatabaseManager.GetAll<Shot>();
        // Each club gets one shot, stored in club order and tied to that club's child activity.
        Assert.Equal(clubs.Select(a => a.Id), shots.Select(s => s.ActivityId));
        Assert.Equal(new[] { "7I", "PW" }, shots.Select(s => s.ClubName));
        // No handedness is sent with the flight, and the stored shot is right-handed.
        Assert.Equal((150.6f, 10.6f, -3f, 162, "R"), (shots[0].CarryDistance, shots[0].RollDistance, shots[0].Offline, shots[0].TotalDistance, shots[0].Dexterity));
        // The landing point's Y follows the carry and its X the offline distance, within one
        // decimal place.
        Assert.Equal(150.6f, shots[0].CarryPosY, 1);
        Assert.Equal(-3f, shots[0].CarryPosX, 1);
        Assert.Equal(user.Id, DatabaseManager.GetAll<User>().Single().Id);
        Play.AssertNoErrors();
    }

    [Fact]
    public void RepeatDuringPlayStartsOverFromTheFirstClubInTheSameActivity()
    {
        BagMappingTests.FillSetup("1", "1", "10", "2", "7I", "PW");
        SignInService.SignIn("Ann", "Lee");
        BagMappingTests.Start();
        SendFlight(150f);
        Play.Wait(9f);
        Play.Click("_UI Root (2D)/PauseButton");
        Play.Click("_UI Root (2D)/GameExitPanel/_repeatGameButton");
        Play.Wait(6f);

        // After a repeat, no next-club popup is shown and the first club is current again.
        Assert.DoesNotContain(UIHost.Show(), line => line.Contains("BagMappingNextClubPopup"));
        Assert.Equal("CLUB 1 OF 2: 7I", Play.Label(Info + "_pointInfoLine"));
        var activities = DatabaseManager.GetAll<Activity>();
        var game = Assert.Single(activities, a => a.ParentId == 0);
        // There is still one game with a single club activity under it, and the flight sent before
        // the repeat left no stored shot.
        Assert.NotEqual(game.Id, Assert.Single(activities, a => a.ParentId == game.Id).Id);
        Assert.Empty(DatabaseManager.GetAll<Shot>());
        Play.AssertNoErrors();
    }

    [Fact]
    public void WithoutSignInNothingIsStored()
    {
        BagMappingTests.FillSetup("1", "1", "10", "2", "7I", "PW");
        BagMappingTests.Start();
        Play.Shot(150f);
        Assert.Empty(DatabaseManager.GetAll<Activity>());
        Assert.Empty(DatabaseManager.GetAll<Shot>());
    }

    [Fact]
    public void AShotCountsOnlyWhenTheTeeWaitsAndOnceTheWatchTimeIsOver()
    {
        BagMappingTests.FillSetup("1", "1", "10", "2", "7I", "PW");
        SendFlight(140f);
        BagMappingTests.Start();
        // A flight sent before the game started is not kept.
        Assert.Null(CFlightDataStorage.instance.GetMostRecentFlight());

        var points = ((IBagMappingGameType)CGameManager.instance.Game).PointSetups;
        SendFlight(150f, 10f);
        SendFlight(155f);
        // 8.5 s is 170 frames, and the next 0.6 s adds 12 more to reach 9.1 s. Only then does the
        // first flight (150) count, while the second (155) is dropped; Wait subtracts 1e-3 so
        // float noise cannot add a frame.
        Play.Wait(8.5f);
        Assert.Empty(points[0].Shots);
        Play.Wait(0.6f);
        Assert.Equal(150f, Assert.Single(points[0].Shots).ShotFlightData.carry);

        SendFlight(160f);
        Play.Wait(5f);
        Play.Click("_UI Root (2D)/BagMappingNextClubPopup/_proceedButton");
        Play.Frames(5);
        // The 160 flight, sent before the next-club popup was dismissed, launches no ball and
        // gives the second club no shot.
        Assert.False(CSimulationManager.instance.ballLaunched);
        Assert.Empty(points[1].Shots);
        Play.AssertNoErrors();
    }
}
