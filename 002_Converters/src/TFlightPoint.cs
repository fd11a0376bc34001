using UnityEngine;

/// <summary>
/// A point of a ball's path: where the ball is (scene units, metres) and when (seconds after launch).
/// </summary>
public class TFlightPoint
{
    public Vector3 position;
    public float time;
}
