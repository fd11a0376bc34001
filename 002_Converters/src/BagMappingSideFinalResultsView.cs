using UnityEngine;

/// <summary>
/// The first results page: each club's average flight seen from the side, each club's average
/// distance and the bag's gaps (average, closest and farthest).
/// </summary>
public class BagMappingSideFinalResultsView : BagMappingFinalResultsView
{
    [SerializeField] private UILabel _avgGapLabel;
    [SerializeField] private UILabel _closestGapLabel;
    [SerializeField] private UILabel _farthestGapLabel;

    protected override string Title
    {
        get { return "SIDE VIEW"; }
    }

    protected override CoordinateAxisTexture.AxisDirection DistanceAxis
    {
        get { return CoordinateAxisTexture.AxisDirection.Horizontal; }
    }

    /// <summary>
    /// The club's average path (scene units) as a line: distance along the graph, height up it, at
    /// one scale.
    /// </summary>
    protected override void DrawClub(BagMappingPointSetup point, bool isTotal, Color color)
    {
        var path = isTotal ? point.AvgTotalTrajectory : point.AvgCarryTrajectory;
        for (int i = 1; i < path.Count; i++)
        {
            var from = ToGraph(path[i - 1].position);
            var to = ToGraph(path[i].position);
            int steps = Mathf.Max(1, Mathf.RoundToInt(Mathf.Max(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y))));
            for (int s = 0; s <= steps; s++)
            {
                int x = Mathf.RoundToInt(from.x + (to.x - from.x) * s / steps);
                int y = Mathf.RoundToInt(from.y + (to.y - from.y) * s / steps);
                if (x >= 0 && y >= 0 && x < Graph.width && y < Graph.height)
                    Graph.SetPixel(x, y, color);
            }
        }
    }

    private Vector2 ToGraph(Vector3 position)
    {
        float distance = UnitsConverter.Instance.GetDistance(position.z / TFlightTrajectory.YardsToUnits);
        float height = UnitsConverter.Instance.GetDistance(position.y / TFlightTrajectory.YardsToUnits);
        return new Vector2(distance * PixelsPerUnit, height * PixelsPerUnit);
    }

    protected override string GetClubRow(BagMappingPointSetup point, bool isTotal)
    {
        return string.Format("{0}: {1:F0} {2}", point.ClubName, isTotal ? point.AvgTotal : point.AvgCarry, UnitsConverter.CurrentDistanceUnitsShort);
    }

    /// <summary>The gaps come from the clubs' averages, which are in the current units already.</summary>
    protected override void ShowFigures(BagMappingGameData gameData, bool isTotal)
    {
        _avgGapLabel.text = "AVG GAP: " + FormatDistance(isTotal ? gameData.AvgTotalGAP : gameData.AvgCarryGAP);
        _closestGapLabel.text = FormatGap("CLOSEST GAP", gameData.ClosestGap);
        _farthestGapLabel.text = FormatGap("FARTHEST GAP", gameData.FarthestGap);
    }
}
