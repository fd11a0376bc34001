using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the program as the host does: a fresh data folder, the Main scene started with a game,
/// frames at a fixed frame time, launch-monitor shots and clicks.
/// </summary>
public static class Play
{
    public const float FrameTime = 0.05f;

    public static void Start(CGameManager.GAME_RULES_TYPE rules)
    {
        Engine.DataPath = Path.Combine(Path.GetTempPath(), "golf-tests", Guid.NewGuid().ToString("N"));
        LoginManager.UserData = null;
        UnitsConverter.Instance.SetMetric(false);
        SessionAndActivityManager.Instance.CloseActivity();
        CFlightDataStorage.instance.ClearAllData();
        Engine.TakeErrors();
        Engine.LoadScene("Main");
        CGameManager.instance.gameRulesType = rules;
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Step(FrameTime);
    }

    public static void Wait(float seconds)
    {
        Frames((int)Math.Ceiling(seconds / FrameTime - 1e-3));
    }

    /// <summary>A launch-monitor flight, flown until the game has watched it.</summary>
    public static void Shot(float carry, float roll = 0f, float offline = 0f, float sideSpin = 0f, float side = 0f)
    {
        LaunchMonitor.Send(new LaunchMonitorFlight
        {
            Carry = carry, Roll = roll, Offline = offline, SideSpin = sideSpin, SideAngle = side,
            BallSpeed = 120f, ClubSpeed = 85f, LaunchAngle = 16f, BackSpin = 6000f, ApexHeight = 25f, FlightTime = 5f
        });
        Wait(10f);
    }

    public static void Click(string path)
    {
        UIHost.Click(path);
    }

    public static string Label(string path)
    {
        return UIHost.Find(path).GetComponent<UILabel>().text;
    }

    public static void AssertNoErrors()
    {
        Assert.Empty(Engine.TakeErrors());
    }
}
