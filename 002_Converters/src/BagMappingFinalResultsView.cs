using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An overview page of the bag mapping results: every club in one graph over a distance grid, a
/// row of figures a club and the bag's own figures, for carry or total as the game data selects.
/// Init draws the page anew; Deinit clears it.
/// </summary>
public abstract class BagMappingFinalResultsView : MonoBehaviour
{
    private const float RowHeight = 30f;

    /// <summary>The clubs' colours, in sorted order.</summary>
    private static readonly Color[] ClubColors =
    {
        new Color(0.9f, 0.2f, 0.2f, 1f), new Color(0.2f, 0.6f, 1f, 1f), new Color(0.3f, 0.85f, 0.3f, 1f),
        new Color(1f, 0.8f, 0.1f, 1f), new Color(0.8f, 0.3f, 0.9f, 1f), new Color(0.1f, 0.85f, 0.85f, 1f)
    };
    private static readonly Color GridColor = new Color(0.2f, 0.2f, 0.2f, 1f);

    [SerializeField] private UILabel _titleLabel;
    [SerializeField] private UIWidget _graphWidget;
    [SerializeField] private CoordinateAxisTexture _axisTexture;
    [SerializeField] private UILabel _distanceMarker;
    [SerializeField] private UILabel _clubRow;

    private readonly List<GameObject> _clones = new List<GameObject>();

    public UIWidget GraphWidget
    {
        get { return _graphWidget; }
    }

    /// <summary>The clubs' graph that the last Init drew.</summary>
    protected Texture2D Graph { get; private set; }

    /// <summary>Graph pixels per distance unit along the distance axis.</summary>
    protected float PixelsPerUnit { get; private set; }

    protected abstract string Title { get; }
    protected abstract CoordinateAxisTexture.AxisDirection DistanceAxis { get; }

    /// <summary>Draws the club into Graph.</summary>
    protected abstract void DrawClub(BagMappingPointSetup point, bool isTotal, Color color);
    protected abstract string GetClubRow(BagMappingPointSetup point, bool isTotal);
    protected abstract void ShowFigures(BagMappingGameData gameData, bool isTotal);

    /// <summary>
    /// The grid reaches past the longest shot in steps of 50 (25 for a bag under 150), in the
    /// current units; the clubs are drawn and listed in sorted order.
    /// </summary>
    public void Init(BagMappingGameData gameData)
    {
        Deinit();
        gameData.Calculate();
        bool isTotal = gameData.IsTotalSelected;
        var points = gameData.SortedPoints;
        _titleLabel.text = string.Format("{0}: {1}", Title, isTotal ? "TOTAL" : "CARRY");

        float longest = 0f;
        foreach (var point in points)
            longest = Mathf.Max(longest, isTotal ? point.LongestShotTotal : point.LongestShotCarry);
        int step = longest < 150f ? 25 : 50;
        int high = ((int)longest / step + 1) * step;
        var marks = new List<int>();
        for (int mark = step; mark <= high; mark += step)
            marks.Add(mark);

        bool isVertical = DistanceAxis == CoordinateAxisTexture.AxisDirection.Vertical;
        PixelsPerUnit = (isVertical ? _graphWidget.height : _graphWidget.width) / (float)high;
        _axisTexture.DrawTexture(_graphWidget.width, _graphWidget.height, 0, high, marks.ToArray(), DistanceAxis, GridColor, 1);
        foreach (var mark in marks)
        {
            float along = mark * PixelsPerUnit;
            AddClone(_distanceMarker, mark.ToString(), isVertical ? new Vector3(0f, along, 0f) : new Vector3(along, 0f, 0f));
        }

        Graph = new Texture2D(_graphWidget.width, _graphWidget.height);
        for (int i = 0; i < points.Count; i++)
        {
            DrawClub(points[i], isTotal, ClubColors[i % ClubColors.Length]);
            AddClone(_clubRow, GetClubRow(points[i], isTotal), new Vector3(0f, -RowHeight * i, 0f));
        }
        Graph.Apply();

        ShowFigures(gameData, isTotal);
    }

    public void Deinit()
    {
        foreach (var clone in _clones)
            Destroy(clone);
        _clones.Clear();
        Graph = null;
    }

    private void AddClone(UILabel template, string text, Vector3 offset)
    {
        var clone = NGUITools.AddChild(template.transform.parent.gameObject, template.gameObject);
        clone.GetComponent<UILabel>().text = text;
        clone.transform.localPosition = template.transform.localPosition + offset;
        clone.SetActive(true);
        _clones.Add(clone);
    }

    /// <summary>A distance in yards as shown: in the current units, one decimal, with the units.</summary>
    public static string FormatYards(float yards)
    {
        return FormatDistance(UnitsConverter.Instance.GetDistance(yards));
    }

    /// <summary>A distance already in the current units, one decimal, with the units.</summary>
    public static string FormatDistance(float distance)
    {
        return string.Format("{0:F1} {1}", distance, UnitsConverter.CurrentDistanceUnitsShort);
    }

    /// <summary>An offline distance in yards as its size and side, e.g. "0.3 YDS LEFT".</summary>
    public static string FormatOffline(float offline)
    {
        return FormatYards(Mathf.Abs(offline)) + " " + BagMappingPointSetup.GetOfflineString(offline);
    }

    /// <summary>A gap between two clubs, e.g. "CLOSEST GAP: SW - PW 25.0 YDS".</summary>
    public static string FormatGap(string caption, BagMappingGameData.ClubsGap gap)
    {
        return string.Format("{0}: {1} - {2} {3}", caption, gap.FirstClub, gap.SecondClub, FormatDistance(gap.GapDistance));
    }
}
