using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One shot's flight: what the launch monitor measured, what the game filled in, and the path that
/// the ball flies.
/// </summary>
public class TFlightData
{
    public int esnShotId;
    public float backSpin;
    public float totalSpeedMPH;
    public float launchAngle;
    public float horizontalAngle;
    public float side;
    public float descentAngle;
    public float sideSpin;
    public float clubSpeed;
    public float carry;
    public float roll;
    public float offline;
    public float maxHeight;
    public float smashFactor;
    public float travelTime;
    public int clubTypeID;
    public string clubName;
    public DateTime dateOfHit;
    public bool isLefty;
    public float carryPosX;
    public float carryPosY;
    public float totalPosX;
    public float totalPosY;
    public TFlightTrajectory trajectory;

    /// <summary>
    /// The flights' paths resampled to pointCount points each and averaged point by point, carry
    /// and total apart. A flight without a path gets the one its numbers give, from the tee.
    /// </summary>
    public static TFlightTrajectory CalculateAverageTrajectory(List<TFlightData> flights, int pointCount)
    {
        var paths = flights.Select(f => f.trajectory ?? new TFlightTrajectory(f, Vector3.zero)).ToList();
        return new TFlightTrajectory(
            AveragePoints(paths.Select(p => p.CarryTrajectory).ToList(), pointCount),
            AveragePoints(paths.Select(p => p.TotalTrajectory).ToList(), pointCount));
    }

    private static List<TFlightPoint> AveragePoints(List<IList<TFlightPoint>> paths, int pointCount)
    {
        var average = new List<TFlightPoint>();
        if (paths.Count == 0)
            return average;

        for (int k = 0; k < pointCount; k++)
        {
            float s = pointCount == 1 ? 0f : k / (float)(pointCount - 1);
            var sum = Vector3.zero;
            float time = 0f;
            foreach (var path in paths)
            {
                float index = s * (path.Count - 1);
                int low = (int)index;
                int high = Math.Min(low + 1, path.Count - 1);
                float t = index - low;
                sum += Vector3.Lerp(path[low].position, path[high].position, t);
                time += Mathf.Lerp(path[low].time, path[high].time, t);
            }
            average.Add(new TFlightPoint { position = sum / paths.Count, time = time / paths.Count });
        }
        return average;
    }
}
