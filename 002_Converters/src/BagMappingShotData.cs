/*
 * Holds one shot's flight data together with its carry and total ball positions, all fixed at
 * construction.
 */
using UnityEngine;

public class BagMappingShotData
{
    public TFlightData ShotFlightData { get; private set; }
    public Vector2 TotalBallPosition { get; private set; }
    public Vector2 CarryBallPosition { get; private set; }

    public BagMappingShotData(TFlightData flightData, Vector2 totalBallPosition, Vector2 carryBallPosition)
    {
        ShotFlightData = flightData;
        TotalBallPosition = totalBallPosition;
        CarryBallPosition = carryBallPosition;
    }

    public string GetTendency()
    {
        // Classifies the shot by its side spin through the shared BagMappingPointSetup rule.
        return BagMappingPointSetup.GetTendency(ShotFlightData.sideSpin);
    }

    /// <summary>
    /// Subtracts the centre from the chosen position in the same units: total (3, 160) against
    /// centre (1, 150) gives (2, 10).
    /// </summary>
    public Vector2 GetShotOffset(Vector2 centerPoint, bool isTotal)
    {
        float x = (isTotal ? TotalBallPosition.x : CarryBallPosition.x) - centerPoint.x;
        float y = (isTotal ? TotalBallPosition.y : CarryBallPosition.y) - centerPoint.y;
        return new Vector2(x, y);
    }
}
