using System;
using UnityEngine;

/// <summary>
/// Takes each flight from the launch monitor while the game waits for a shot, keeps and records it,
/// and flies the ball on the tee along the flight's path over the frames: launched, landed at the
/// carry point, at rest at the total point, complete.
/// </summary>
public class CSimulationManager : MonoBehaviour
{
    private const float UnitsToYards = 1.09361f;
    private const string BallPrefabPath = "Prefabs/GolfBall";

    public static CSimulationManager instance;

    public bool ballLaunched;
    public bool ballHasLanded;
    public bool isSimulationComplete;

    private CBall _ball;
    private bool _tracerHasColor;
    private bool _isLefty;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        LaunchMonitor.FlightMeasured += OnFlightMeasured;
    }

    void OnDisable()
    {
        LaunchMonitor.FlightMeasured -= OnFlightMeasured;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    private Vector3 TeePosition
    {
        get { return CManagerTrackedGameObjects.instance.FindGameObject("Tee").transform.position; }
    }

    public void SetBallTracerHasColor(bool hasColor)
    {
        _tracerHasColor = hasColor;
    }

    public void UpdateHMPlayerHandedness(bool isLefty)
    {
        _isLefty = isLefty;
    }

    /// <summary>
    /// Puts a new ball on the tee; the next flight flies it.
    /// </summary>
    public CBall GetNewBall()
    {
        _ball = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(BallPrefabPath)).GetComponent<CBall>();
        _ball.transform.position = TeePosition;
        return _ball;
    }

    public void ResetScene()
    {
        ballLaunched = ballHasLanded = isSimulationComplete = false;
        _ball = null;
    }

    public float CalculateDistanceYards(Vector3 from, Vector3 to)
    {
        return (from - to).magnitude * UnitsToYards;
    }

    /// <summary>
    /// Flies the ball on the tee along the most recent flight again; the flight is not stored or
    /// recorded a second time.
    /// </summary>
    public void ReplayMostRecentFlight()
    {
        var flight = CFlightDataStorage.instance.GetMostRecentFlight();
        if (flight != null && _ball != null && !ballLaunched)
            Fly(flight);
    }

    private void OnFlightMeasured(LaunchMonitorFlight measured)
    {
        // A flight counts only while the game waits for a shot with a ball on the tee.
        if (_ball == null || ballLaunched || CGameManager.instance == null || !CGameManager.instance.IsTakingShot)
            return;

        var flight = new TFlightData
        {
            esnShotId = measured.ShotId,
            carry = measured.Carry,
            roll = measured.Roll,
            offline = measured.Offline,
            side = measured.SideAngle,
            horizontalAngle = measured.SideAngle,
            sideSpin = measured.SideSpin,
            backSpin = measured.BackSpin,
            totalSpeedMPH = measured.BallSpeed,
            launchAngle = measured.LaunchAngle,
            maxHeight = measured.ApexHeight,
            travelTime = measured.FlightTime,
            clubSpeed = measured.ClubSpeed,
            smashFactor = measured.ClubSpeed > 0f ? measured.BallSpeed / measured.ClubSpeed : 0f,
            descentAngle = measured.Carry > 0f ? Mathf.Atan2(4f * measured.ApexHeight, measured.Carry) * Mathf.Rad2Deg : 0f,
            clubName = ClubPopUpManager.instance.ClubName,
            dateOfHit = DateTime.Now,
            isLefty = _isLefty
        };

        CFlightDataStorage.instance.AddFlight(flight);
        SessionAndActivityManager.Instance.AddShot(flight);
        if (NumericDisplays.instance != null)
            NumericDisplays.instance.AddShot(flight);
        Fly(flight);
        TracerManager.instance.AddTracer(_ball.GetTrajectory(), _tracerHasColor ? CGameManager.instance.Game.GetClubColorIndex(flight.clubName) : -1);
    }

    private void Fly(TFlightData flight)
    {
        flight.trajectory = new TFlightTrajectory(flight, TeePosition);
        _ball.SetTrajectory(flight.trajectory);
        ballLaunched = true;
        ballHasLanded = isSimulationComplete = false;
    }

    void Update()
    {
        if (!ballLaunched || isSimulationComplete || _ball == null)
            return;

        var path = _ball.GetTrajectory();
        path.ElapsedTime += Time.deltaTime;
        if (!ballHasLanded)
        {
            // The ball stops at the carry point for the frame that it lands.
            if (path.ElapsedTime >= path.AirTime)
            {
                path.ElapsedTime = path.AirTime;
                ballHasLanded = true;
            }
        }
        else if (path.ElapsedTime >= path.TotalTime)
        {
            path.ElapsedTime = path.TotalTime;
            isSimulationComplete = true;
        }
        _ball.transform.position = path.GetPosition(path.ElapsedTime);
    }
}
