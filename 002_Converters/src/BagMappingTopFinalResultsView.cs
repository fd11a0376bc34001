using UnityEngine;

/// <summary>
/// The second results page: each club's landing area seen from above, each club's dispersion and
/// offline, and the bag's dispersion, offline, shot shape tendency and side angle.
/// </summary>
public class BagMappingTopFinalResultsView : BagMappingFinalResultsView
{
    private const float MinAreaRadius = 2f;

    [SerializeField] private UILabel _dispersionLabel;
    [SerializeField] private UILabel _offlineLabel;
    [SerializeField] private UILabel _tendencyLabel;
    [SerializeField] private UILabel _sideAngleLabel;

    protected override string Title
    {
        get { return "TOP VIEW"; }
    }

    protected override CoordinateAxisTexture.AxisDirection DistanceAxis
    {
        get { return CoordinateAxisTexture.AxisDirection.Vertical; }
    }

    /// <summary>
    /// The club's dispersion ellipse, offline across the graph from its middle and distance up it; a
    /// club with too few shots for an ellipse gets a small circle at its average landing point.
    /// </summary>
    protected override void DrawClub(BagMappingPointSetup point, bool isTotal, Color color)
    {
        var center = isTotal ? point.TotalCenterPoint + point.TotalEllipseCenterPoint : point.CarryCenterPoint + point.CarryEllipseCenterPoint;
        float a = isTotal ? point.TotalEllipseAYards : point.CarryEllipseAYards;
        float b = isTotal ? point.TotalEllipseBYards : point.CarryEllipseBYards;
        var ellipse = new EllipseData(
            Mathf.Max(ToPixels(a), MinAreaRadius),
            Mathf.Max(ToPixels(b), MinAreaRadius),
            isTotal ? point.TotalEllipseAngle : point.CarryEllipseAngle,
            new Vector2(ToPixels(center.x), ToPixels(center.y)));
        EllipseTexture.Draw(Graph, ellipse, new Vector2(Graph.width / 2f, 0f), color);
    }

    private float ToPixels(float yards)
    {
        return UnitsConverter.Instance.GetDistance(yards) * PixelsPerUnit;
    }

    protected override string GetClubRow(BagMappingPointSetup point, bool isTotal)
    {
        return string.Format("{0}: DISPERSION {1}, OFFLINE {2}", point.ClubName,
            FormatYards(isTotal ? point.TotalDispersion : point.CarryDispersion), FormatOffline(point.AvgOffline));
    }

    protected override void ShowFigures(BagMappingGameData gameData, bool isTotal)
    {
        _dispersionLabel.text = "AVG DISPERSION: " + FormatYards(isTotal ? gameData.AvgTotalDispersion : gameData.AvgCarryDispersion);
        _offlineLabel.text = "AVG OFFLINE: " + FormatOffline(gameData.AvgOffline);
        _tendencyLabel.text = "SHOT SHAPE TENDENCY: " + gameData.AvgTendencyString;
        _sideAngleLabel.text = "SIDE ANGLE: " + gameData.AvgSideAngleString;
    }
}
