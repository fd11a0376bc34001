/*
 * Fills a results panel for one club of a bag-mapping session: summary labels for average
 * distance, dispersion, offline and shape tendency, gap checks against the neighbouring clubs, a
 * scrollable per-shot table, and a distance graph with shot dots, the average point and a
 * dispersion ellipse. Init stores the setup and gap settings and renders at once, and UpdateView
 * can be called again to switch between total and carry figures. Each render first destroys the
 * clones made by the previous one, which are tracked in _objectForClear. In DrawGraph the grid
 * must be drawn first, because it sets _graphYLow and yardsToPixelsKoef, which the point, shot and
 * ellipse placement all read.
 */
using UnityEngine;

public class BagMappingIndividualResultsView : MonoBehaviour
{
    #region Shots Info Variables

    [SerializeField]
    UILabel _pointInfoLabel;
    [SerializeField]
    private UILabel _clubNameLabel;
    [SerializeField]
    private UISprite _clubIcon;

    [SerializeField]
    private UILabel _avgDistanceValue;
    [SerializeField]
    private UILabel _avgDistanceUnits;
    [SerializeField]
    private UILabel _avgDistanceHeader;
    [SerializeField]
    private UILabel _shotDispersionValue;
    [SerializeField]
    private UILabel _shotDispersionUnits;
    [SerializeField]
    private UILabel _offlineTendencyValue;
    [SerializeField]
    private UILabel _offlineTendencyUnits;
    [SerializeField]
    private UISprite _offlineTendencyImage;
    [SerializeField]
    private UILabel _shotShapeTendencyLabel;
    [SerializeField]
    private UISprite _shotShapeTendencyImage;
    [SerializeField]
    private UILabel _gapToNextClubValue;
    [SerializeField]
    private UILabel _gapToNextClubUnits;
    [SerializeField]
    private UISprite _gapToNextClubImage;
    [SerializeField]
    private UILabel _gapToPrevClubValue;
    [SerializeField]
    private UILabel _gapToPrevClubUnits;
    [SerializeField]
    private UISprite _gapToPrevClubImage;
    #endregion

    [SerializeField]
    BagMappingResultsShotView _shotInfoPrefab;
    [SerializeField]
    BagMappingResultsShotView _averageShotInfo;
    [SerializeField]
    UILabel _shotTableDistanceHeader;

    #region Graph Variables

    [SerializeField]
    private UIWidget _fullGraphWidget;

    [SerializeField]
    private UIWidget _graphWidget;
    [SerializeField]
    private EllipseTexture _dispersionEllipse;
    [SerializeField]
    private UISprite _shotPoint;
    [SerializeField]
    private UISprite _tendencyPoint;
    [SerializeField]
    private UILabel _graphDistanceMarker;
    [SerializeField]
    CoordinateAxisTexture _axisTexture;
    [SerializeField]
    GameObject[] _xAxises;

    #endregion

    const string LeftArrowSprite = "icon_arrow_left";
    const string RightArrowSprite = "icon_arrow_right";
    const string GoodGapImage = "icon_ok";
    const string BadGapImage = "icon_warning";
    /// <summary>
    /// Distance unit used for grid padding, for the first marker's offset, as the fallback marker
    /// step and as the widening increment in CorrectHighAndLowValues.
    /// </summary>
    const int MinStep = 5;

    BagMappingPointSetup _pointSetup;
    int _pointNumber;
    int _maxPoints;
    /// <summary>
    /// Every runtime clone (shot rows, distance markers, shot dots) is added here so the next
    /// UpdateView can destroy it.
    /// </summary>
    System.Collections.Generic.List<GameObject> _objectForClear = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// Pixels per displayed distance unit, taken from the graph height in DrawGraphGrid; it also
    /// scales horizontal offsets, so both axes share one scale.
    /// </summary>
    float yardsToPixelsKoef;
    /// <summary>
    /// Both gap settings are stored unconverted and go through GetDistance only inside GetGapImage.
    /// </summary>
    float _intendedGap;
    float _gapTolerance;
    /// <summary>
    /// Distance range shown on the graph; a distance d maps to a y pixel of (d - _graphYLow) *
    /// yardsToPixelsKoef.
    /// </summary>
    int _graphYLow;
    int _graphYHigh;

    public UIWidget GraphWidget
    {
        get { return _fullGraphWidget; }
    }

    /// <summary>
    /// setup must be non-null, since UpdateView reads it right away; the remaining arguments are
    /// only stored or displayed.
    /// </summary>
    public void Init(BagMappingPointSetup setup, int pointNumber, int maxPoints, bool isTotal, float intendedGap, float gapTolerance)
    {
        _pointSetup = setup;
        _pointNumber = pointNumber;
        _maxPoints = maxPoints;
        _intendedGap = intendedGap;
        _gapTolerance = gapTolerance;

        UpdateView(isTotal);
    }

    public void UpdateView(bool isTotal)
    {
        // Without this, rows and markers from the previous mode would stay in place beneath the
        // new ones.
        ClearObjects();
        string shortUnits = UnitsConverter.CurrentDistanceUnitsShort;

        //pointInfo
        _pointInfoLabel.text = string.Format("CLUB {0} OF {1} : {2}", _pointNumber.ToString(), _maxPoints.ToString(), _pointSetup.ClubName);

        #region Shots Info

        //club name
        _clubNameLabel.text = _pointSetup.ClubName;
        // Average distance and the gaps are printed without unit conversion, as the club's averages
        // are already in the current units; dispersion and offline pass through GetDistance.
        _clubIcon.spriteName = Club.GetClubSpriteName(_pointSetup.ClubName);

        //avg distance
        _avgDistanceValue.text = (isTotal ? _pointSetup.AvgTotal : _pointSetup.AvgCarry).ToString("F0");
        _avgDistanceUnits.text = shortUnits;
        _avgDistanceHeader.text = string.Format("AVG {0}:", isTotal ? "TOTAL" : "CARRY");

        //shot dispersion
        _shotDispersionValue.text = UnitsConverter.Instance.GetDistance(isTotal ? _pointSetup.TotalDispersion : _pointSetup.CarryDispersion).ToString("F1");
        _shotDispersionUnits.text = shortUnits;

        //offline tendency
        _offlineTendencyValue.text = UnitsConverter.Instance.GetDistance(_pointSetup.AvgOffline).ToString("F1");
        _offlineTendencyUnits.text = shortUnits;
        // A negative offline value shows the left arrow; zero or any positive value shows the
        // right arrow, and the shape arrow below follows the same rule.
        _offlineTendencyImage.spriteName = (_pointSetup.AvgOffline < 0) ? LeftArrowSprite : RightArrowSprite;

        //shot shape tendency
        _shotShapeTendencyLabel.text = _pointSetup.TendencyString;
        _shotShapeTendencyImage.spriteName = (_pointSetup.AvgTendency < 0) ? LeftArrowSprite : RightArrowSprite;

        //gap to next club
        float gapToNextClub = isTotal ? _pointSetup.GAPTotalNextPoint : _pointSetup.GAPCarryNextPoint;
        _gapToNextClubValue.text = gapToNextClub.ToString("F1");
        _gapToNextClubUnits.text = shortUnits;
        _gapToNextClubImage.spriteName = GetGapImage(gapToNextClub);

        //gap to previous club
        float gapToPrevClub = isTotal ? _pointSetup.GAPTotalPrevPoint : _pointSetup.GAPCarryPrevPoint;
        _gapToPrevClubValue.text = gapToPrevClub.ToString("F1");
        _gapToPrevClubUnits.text = shortUnits;
        _gapToPrevClubImage.spriteName = GetGapImage(gapToPrevClub);

        // shot table
        FillShotsTable(isTotal);

        #endregion

        // The graph is drawn after the table and reads the same setup and mode.
        DrawGraph(isTotal);
    }


    private void FillShotsTable(bool isTotal)
    {
        _shotTableDistanceHeader.text = isTotal ? "TOTAL" : "CARRY";

        // With no shots only the header changes: the average row stays hidden from ClearObjects
        // and the scroll position is not reset.
        if (_pointSetup.Shots.Count == 0)
            return;

        int i = 0;
        foreach (var shot in _pointSetup.Shots)
        {
            BagMappingResultsShotView view = NGUITools.AddChild(_shotInfoPrefab.transform.parent.gameObject, _shotInfoPrefab.gameObject).GetComponent<BagMappingResultsShotView>();
            // Rows stack downward from the template: with a row Height of 30, the third shot (i =
            // 2) sits 60 units below it.
            view.transform.localPosition = _shotInfoPrefab.transform.localPosition - new Vector3(0f, view.Height * i, 0f);

            view.ShotNumber.text = (i + 1).ToString();

            // Carry and roll are converted and rounded separately, so the total is the sum of
            // rounded parts: 150.4 and 10.4 give 150 + 10 = 160.
            int carry = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(shot.ShotFlightData.carry));
            int roll = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(shot.ShotFlightData.roll));
            view.Distance.text = isTotal ? (carry + roll).ToString() : carry.ToString();

            view.Offline.text = UnitsConverter.Instance.GetDistance(shot.ShotFlightData.offline).ToString("F1");
            view.Shape.text = shot.GetTendency();

            view.gameObject.SetActive(true);
            _objectForClear.Add(view.gameObject);

            i++;
        }

        // average shot info
        _averageShotInfo.transform.localPosition = _shotInfoPrefab.transform.localPosition - new Vector3(0f, _averageShotInfo.Height * _pointSetup.Shots.Count, 0f);
        _averageShotInfo.Distance.text = isTotal ? _pointSetup.AvgTotal.ToString("F0") : _pointSetup.AvgCarry.ToString("F0");
        _averageShotInfo.Offline.text = UnitsConverter.Instance.GetDistance(_pointSetup.AvgOffline).ToString("F1");
        _averageShotInfo.Shape.text = _pointSetup.TendencyString;
        _averageShotInfo.gameObject.SetActive(true);

        UIScrollView sview = _shotInfoPrefab.transform.parent.GetComponent<UIScrollView>();
        // Returns the list to its top after the rows are rebuilt.
        sview.verticalScrollBar.value = 0f;
    }

    #region Drawing

    private void ClearObjects()
    {
        // Unity's Destroy runs at the end of the frame, so the old clones can still exist while
        // the new ones are created in this same call.
        foreach(var obj in _objectForClear)
            Destroy(obj);

        _objectForClear.Clear();
        _averageShotInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the OK icon when gapValue lies within the converted intended gap plus or minus the
    /// tolerance, ends included: intended 10 and tolerance 3 accept 7 through 13, so 14 gives the
    /// warning icon.
    /// </summary>
    private string GetGapImage(float gapValue)
    {
        float inches = UnitsConverter.Instance.GetDistance(_intendedGap);
        float tolerance = UnitsConverter.Instance.GetDistance(_gapTolerance);

        return (inches + tolerance >= gapValue && gapValue >= inches - tolerance) ? GoodGapImage : BadGapImage;
    }

    /// <summary>
    /// Grid first, because it sets the range and scale that the other three steps use.
    /// </summary>
    private void DrawGraph(bool isTotal)
    {
        DrawGraphGrid(isTotal);
        DrawAvgPoint(isTotal);
        DrawShots(isTotal);
        DrawDispersionEllipse(isTotal);
    }

    private void DrawGraphGrid(bool isTotal)
    {
        // find max and min distance
        float minDistance = isTotal ? _pointSetup.ShortestShotTotal : _pointSetup.ShortestShotCarry;
        float maxDistance = isTotal ? _pointSetup.LongestShotTotal : _pointSetup.LongestShotCarry;
        Vector2 centerPoint = isTotal ? _pointSetup.TotalCenterPoint : _pointSetup.CarryCenterPoint;

        // Only the centre is converted here; the shortest and longest shot values are used as they
        // are.
        float avgDist = UnitsConverter.Instance.GetDistance(centerPoint.y);
        float minGap = Mathf.Abs(avgDist - minDistance);
        float maxGap = Mathf.Abs(avgDist - maxDistance);
        // Worked example: centre 150, shortest 140, longest 165 give gaps 10 and 15 and a view gap
        // of 20, so the range is 130 to 170; with a height of 400 the scale is 10 pixels per unit.
        float maxViewGap = Mathf.Max(maxGap, minGap) + MinStep;

        // The lower bound is truncated to an int and never drops below zero.
        int distLow = Mathf.Max((int)(avgDist - maxViewGap), 0);
        int distHigh = (int)(avgDist + maxViewGap);
        CorrectHighAndLowValues(ref distLow, ref distHigh);

        _graphYLow = distLow;
        _graphYHigh = distHigh;
        yardsToPixelsKoef = _graphWidget.height / (float)(_graphYHigh - _graphYLow);

        // choose step, depending on low and high value
        int step = Mathf.RoundToInt((distHigh - distLow) / 8f);
        float nearestToFive = step / 5f;
        step = Mathf.RoundToInt(nearestToFive) * 5;
        // Guards the marker loop below against a zero step.
        if (step == 0)
            step = MinStep;

        // draw and collect yardages
        System.Collections.Generic.List<int> yardages = new System.Collections.Generic.List<int>();
        // The first marker is the lower bound rounded down to a multiple of 5 plus MinStep, and
        // markers stop below the upper bound: for 130 to 170 with step 5 they run from 135 to 165.
        for (int i = distLow/5*5 + MinStep; i < distHigh; i += step)
        {
            yardages.Add(i);
            GameObject marker = NGUITools.AddChild(_graphDistanceMarker.transform.parent.gameObject, _graphDistanceMarker.gameObject);
            marker.GetComponent<UILabel>().text = i.ToString();
            // Markers sit at (i - distLow) * scale plus a 20-pixel offset: 135 with low 130 and
            // scale 10 lands at y = 70.
            marker.transform.localPosition = new Vector3(10f, i * yardsToPixelsKoef - distLow * yardsToPixelsKoef + 20f, 0f);
            _objectForClear.Add(marker);
            marker.SetActive(true);
        }

        // The marker values are passed along so the axis texture can draw lines at the same
        // distances as the labels.
        _axisTexture.DrawTexture(_graphWidget.width, _graphWidget.height, distLow, distHigh, yardages.ToArray(), CoordinateAxisTexture.AxisDirection.Vertical, new Color(0.2f, 0.2f, 0.2f, 1f), 2);
    }

    /// <summary>
    /// Widens the range by MinStep on each side until it spans at least 40; because low is clamped
    /// at zero, only high grows near zero: 0 to 20 becomes 0 to 40 after four passes.
    /// </summary>
    private void CorrectHighAndLowValues(ref int low, ref int high)
    {
        while (high - low < 40)
        {
            high = high + MinStep;
            low = low - MinStep;
            if (low < 0)
                low = 0;
        }
    }

    private void DrawAvgPoint(bool isTotal)
    {
        if (_pointSetup.Shots.Count == 0)
        {
            _tendencyPoint.gameObject.SetActive(false);
            return;
        }

        Vector2 centerPoint = isTotal ? _pointSetup.TotalCenterPoint : _pointSetup.CarryCenterPoint;

        // x is measured from the graph's horizontal middle and y from _graphYLow, both in pixels;
        // the point is hidden rather than clamped when it falls outside.
        Vector3 placeOnGraph = new Vector3(UnitsConverter.Instance.GetDistance(centerPoint.x) * yardsToPixelsKoef, (UnitsConverter.Instance.GetDistance(centerPoint.y) - _graphYLow) * yardsToPixelsKoef);
        if (!IsPointInGraphArea(placeOnGraph))
        {
            _tendencyPoint.gameObject.SetActive(false);
            return;
        }

        _tendencyPoint.transform.localPosition = placeOnGraph;
        _tendencyPoint.gameObject.SetActive(true);
    }

    /// <summary>
    /// Accepts x within half the width either side of zero and y within the full height either side
    /// of zero.
    /// </summary>
    private bool IsPointInGraphArea(Vector3 point)
    {
        return Mathf.Abs(point.x) <= _graphWidget.width / 2f && Mathf.Abs(point.y) <= _graphWidget.height;
    }

    private void DrawShots(bool isTotal)
    {
        // Each shot inside the area gets its own dot clone; shots outside are skipped without any
        // marker.
        foreach (var shot in _pointSetup.Shots)
        {
            Vector2 shotPoint = isTotal ? shot.TotalBallPosition : shot.CarryBallPosition;

            Vector3 placeOnGraph = new Vector3(UnitsConverter.Instance.GetDistance(shotPoint.x) * yardsToPixelsKoef, (UnitsConverter.Instance.GetDistance(shotPoint.y) - _graphYLow) * yardsToPixelsKoef);
            if (!IsPointInGraphArea(placeOnGraph))
                continue;

            GameObject obj = NGUITools.AddChild(_shotPoint.transform.parent.gameObject, _shotPoint.gameObject);
            obj.transform.localPosition = placeOnGraph;
            obj.SetActive(true);
            _objectForClear.Add(obj);
        }
    }

    private void DrawDispersionEllipse(bool isTotal)
    {
        // Below three shots the ellipse is hidden and GetEllipseData is not called.
        if (_pointSetup.Shots.Count < 3) // NOT ENOUGH DATA!
        {
            _dispersionEllipse.gameObject.SetActive(false);
            return;
        }

        _dispersionEllipse.DrawEllipse(_graphWidget.width, _graphWidget.height, GetEllipseData(isTotal));
        _dispersionEllipse.gameObject.SetActive(true);
    }

    private EllipseData GetEllipseData(bool isTotal)
    {
        // Returns a zero-sized ellipse at the origin when there are too few shots.
        if (_pointSetup.Shots.Count < 3) // NOT ENOUGH DATA!
            return new EllipseData(0f, 0f, 0f, Vector2.zero);

        Vector2 centerPoint = isTotal ? _pointSetup.TotalCenterPoint : _pointSetup.CarryCenterPoint;
        float centerX = UnitsConverter.Instance.GetDistance(centerPoint.x) * yardsToPixelsKoef;
        float centerY = UnitsConverter.Instance.GetDistance(centerPoint.y) * yardsToPixelsKoef;

        Vector2 center = isTotal ? _pointSetup.TotalEllipseCenterPoint : _pointSetup.CarryEllipseCenterPoint;
        // The axes are converted to display units and then scaled to pixels; the angle is passed
        // through unchanged.
        float a = (isTotal ? UnitsConverter.Instance.GetDistance(_pointSetup.TotalEllipseAYards) : UnitsConverter.Instance.GetDistance(_pointSetup.CarryEllipseAYards)) * yardsToPixelsKoef;
        float b = (isTotal ? UnitsConverter.Instance.GetDistance(_pointSetup.TotalEllipseBYards) : UnitsConverter.Instance.GetDistance(_pointSetup.CarryEllipseBYards)) * yardsToPixelsKoef;
        float angle = isTotal ? _pointSetup.TotalEllipseAngle : _pointSetup.CarryEllipseAngle;
        // The ellipse's own centre offset is scaled but not converted. Example: centre y 150, low
        // 130, scale 10 and height 400 give 1500 - 200 - 1300 = 0, so y is measured from the
        // widget's middle plus the scaled offset.
        Vector2 finalCenter = new Vector2(centerX, centerY) - new Vector2(0f, _graphWidget.height * 0.5f) + center * yardsToPixelsKoef;
        finalCenter = new Vector2(finalCenter.x, finalCenter.y - _graphYLow * yardsToPixelsKoef);

        return new EllipseData(a, b, angle, finalCenter);
    }
    #endregion
}
