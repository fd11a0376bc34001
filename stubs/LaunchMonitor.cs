// Stand-in for the launch monitor (not the device): the host sends one measured flight at a time
// and the monitor numbers it and hands it on to whoever listens, as the device does after a shot.
// The device's shot numbers never repeat; the stand-in counts them on from the clock.
using System;

public class LaunchMonitorFlight
{
    public int ShotId;
    public float Carry;
    public float Roll;
    public float Offline;
    public float SideAngle;
    public float SideSpin;
    public float BackSpin;
    public float BallSpeed;
    public float LaunchAngle;
    public float ApexHeight;
    public float FlightTime;
    public float ClubSpeed;
}

public static class LaunchMonitor
{
    static int _lastShotId = (int)(DateTime.UtcNow - new DateTime(2020, 1, 1)).TotalSeconds;

    public static event Action<LaunchMonitorFlight> FlightMeasured;

    public static void Send(LaunchMonitorFlight flight)
    {
        flight.ShotId = ++_lastShotId;
        FlightMeasured?.Invoke(flight);
    }
}
