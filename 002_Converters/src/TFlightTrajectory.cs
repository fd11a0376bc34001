using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ball's path in scene units (metres, x across, y up, z down the range): the carry through the
/// apex to the landing point, then the roll on along the same line to the resting point. This plain
/// path stands in for a ball-flight model.
/// </summary>
public class TFlightTrajectory
{
    public const float YardsToUnits = 0.9144f;
    private const int CarryPointCount = 30;
    private const int RollPointCount = 10;

    public TFlightTrajectory(IList<TFlightPoint> carryTrajectory, IList<TFlightPoint> totalTrajectory)
    {
        CarryTrajectory = carryTrajectory;
        TotalTrajectory = totalTrajectory;
    }

    /// <summary>
    /// The path from origin through the flight's carry, apex height, offline and roll; without a
    /// measured flight time the air time follows the carry.
    /// </summary>
    public TFlightTrajectory(TFlightData flight, Vector3 origin)
    {
        float airTime = flight.travelTime > 0f ? flight.travelTime : 1f + flight.carry / 40f;
        float rollTime = flight.roll > 0f ? Mathf.Max(0.5f, flight.roll / 10f) : 0f;
        var landing = new Vector3(flight.offline, 0f, flight.carry) * YardsToUnits;
        var direction = landing;
        direction.Normalize();
        var resting = landing + direction * (flight.roll * YardsToUnits);
        float apex = flight.maxHeight * YardsToUnits;

        var carry = new List<TFlightPoint>();
        for (int i = 0; i <= CarryPointCount; i++)
        {
            float s = i / (float)CarryPointCount;
            carry.Add(new TFlightPoint
            {
                position = origin + new Vector3(landing.x * s, 4f * apex * s * (1f - s), landing.z * s),
                time = s * airTime
            });
        }
        var total = new List<TFlightPoint>(carry);
        for (int j = 1; rollTime > 0f && j <= RollPointCount; j++)
        {
            float u = j / (float)RollPointCount;
            float eased = 1f - (1f - u) * (1f - u);
            total.Add(new TFlightPoint { position = origin + landing + (resting - landing) * eased, time = airTime + u * rollTime });
        }
        CarryTrajectory = carry;
        TotalTrajectory = total;
    }

    public IList<TFlightPoint> TotalTrajectory { get; private set; }
    public IList<TFlightPoint> CarryTrajectory { get; private set; }

    /// <summary>Seconds since launch of the ball that flies this path.</summary>
    public float ElapsedTime { get; set; }

    public float AirTime { get { return CarryTrajectory[CarryTrajectory.Count - 1].time; } }
    public float TotalTime { get { return TotalTrajectory[TotalTrajectory.Count - 1].time; } }

    public Vector3 GetRestingPosition()
    {
        return TotalTrajectory[TotalTrajectory.Count - 1].position;
    }

    /// <summary>
    /// True while the ball is in the air and past this fraction of its air time.
    /// </summary>
    public bool IsMidFlight(float fraction)
    {
        return ElapsedTime >= AirTime * fraction && ElapsedTime < AirTime;
    }

    public Vector3 GetPosition(float time)
    {
        for (int i = 1; i < TotalTrajectory.Count; i++)
        {
            var next = TotalTrajectory[i];
            if (time <= next.time)
            {
                var prev = TotalTrajectory[i - 1];
                float span = next.time - prev.time;
                return Vector3.Lerp(prev.position, next.position, span > 0f ? (time - prev.time) / span : 1f);
            }
        }
        return GetRestingPosition();
    }
}
