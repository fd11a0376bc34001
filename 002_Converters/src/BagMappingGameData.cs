/*
 * Summarises a bag-mapping session, a list of club point setups, into averages across clubs and
 * the closest and farthest gaps between neighbouring clubs. Results are computed lazily: the
 * average and sorted-point getters call Calculate when the cached flag is clear. Changing the
 * total/carry choice or the club setup clears that flag. Calculate first sorts the clubs by carry
 * or total, then links each club to its neighbours to get gap values, then averages every club's
 * figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BagMappingGameData
{
    //user selections
    private bool _isTotalSelected;

    //calculated local values. need to be reset when setup is changed
    private bool _isCalculated;
    /// <summary>
    /// Averages below are valid only while _isCalculated is true; ResetLocalValues sets them back
    /// to zero.
    /// </summary>
    private float _avgCarryGAP;
    private float _avgTotalGAP;
    private float _avgTotalDispersion;
    private float _avgCarryDispersion;
    private float _avgOffline;
    private float _avgTendency;
    private float _avgSideAngle;
    private string _avgTendencyString;
    private string _avgSideAngleString;

    //results
    private IList<BagMappingPointSetup> _points;
    private IList<BagMappingPointSetup> _sortedPoints;
    private ClubsGap _closestGap;
    private ClubsGap _farthestGap;

    /// <summary>
    /// No calculation happens here; the first read of an average or SortedPoints triggers it.
    /// </summary>
    public BagMappingGameData(IList<BagMappingPointSetup> points, float intendedGap, float gapTolerance, DateTime startTime)
    {
        _points = points;
        GameStartTime = startTime;
        IntendedGap = intendedGap;
        GapTolerance = gapTolerance;
        _isCalculated = false;
    }

    public event Action OnIsTotalChanged;

    public DateTime GameStartTime { get; private set; }
    public IList<BagMappingPointSetup> Points => _points;
    public IList<BagMappingPointSetup> SortedPoints { get { CheckCalculated(); return _sortedPoints; } }
    public float IntendedGap { get; }
    public float GapTolerance { get; }

    public bool IsTotalSelected
    {
        get => _isTotalSelected;
        set
        {
            // Setting the same value again does nothing and raises no event.
            if (value == _isTotalSelected)
                return;

            _isTotalSelected = value;
            // The flag is cleared before Calculate so it does not return early, and the values are
            // rebuilt before OnIsTotalChanged fires, so listeners read the new sort basis.
            _isCalculated = false;
            Calculate();
            OnIsTotalChanged?.Invoke();
        }
    }

    public float AvgCarryGAP
    {
        get
        {
            CheckCalculated();
            return _avgCarryGAP;
        }
    }

    public float AvgTotalGAP
    {
        get
        {
            CheckCalculated();
            return _avgTotalGAP;
        }
    }

    public float AvgTotalDispersion
    {
        get
        {
            CheckCalculated();
            return _avgTotalDispersion;
        }
    }

    public float AvgCarryDispersion
    {
        get
        {
            CheckCalculated();
            return _avgCarryDispersion;
        }
    }

    public float AvgOffline
    {
        get
        {
            CheckCalculated();
            return _avgOffline;
        }
    }

    /// <summary>
    /// Returns the text stored by the last Calculate, which is empty until then and after a reset.
    /// </summary>
    public string AvgTendencyString => _avgTendencyString;

    public string AvgSideAngleString => _avgSideAngleString;

    public ClubsGap ClosestGap
    {
        get
        {
            if (_closestGap != null)
                return _closestGap;

            // With no computed gap, a new empty ClubsGap is returned each time, so changing it
            // does not touch the stored value.
            return new ClubsGap();
        }
    }

    public ClubsGap FarthestGap
    {
        get
        {
            if (_farthestGap != null)
                return _farthestGap;

            return new ClubsGap();
        }
    }

    /// <summary>
    /// When points already exist, only club names are copied by index, so pointSetups needs at
    /// least as many entries as the current points.
    /// </summary>
    public void UpdateSetup(IList<BagMappingPointSetup> pointSetups)
    {
        if (_points == null)
        {
            _points = pointSetups;
        }
        else
        {
            for (var i = 0; i < _points.Count; i++)
            {
                _points[i].ClubName = pointSetups[i].ClubName;
            }
        }

        _isCalculated = false;
    }

    public void Calculate()
    {
        if (_isCalculated)
            return;

        ResetLocalValues();
        // With no points there is nothing to sort or average, and the flag stays false, so later
        // reads try again.
        if (_points == null || _points.Count == 0)
            return;

        // Sorting must come first because CalculateGapValues walks _sortedPoints, and the loop
        // below reads the gap values it sets on each point.
        SortPoints();
        CalculateGapValues();

        foreach (var point in _points)
        {
            if (!point.IsCalculated)
                point.Calculate();

            _avgCarryGAP += point.GAPCarryNextPoint;
            _avgTotalGAP += point.GAPTotalNextPoint;
            _avgTotalDispersion += point.TotalDispersion;
            _avgCarryDispersion += point.CarryDispersion;
            _avgTendency += point.AvgTendency;
            _avgOffline += point.AvgOffline;
            _avgSideAngle += point.AvgSideAngle;
        }
        // n clubs have n - 1 neighbouring gaps. For example, 4 clubs give 3 gaps, so a gap sum of
        // 30 averages to 10. A single club has no gap, so its averages stay 0.
        _avgCarryGAP /= Math.Max(_points.Count - 1, 1);
        _avgTotalGAP /= Math.Max(_points.Count - 1, 1);
        // Dispersion, offline, tendency and side angle are averaged over every club, not over the
        // gaps.
        _avgTotalDispersion /= _points.Count;
        _avgCarryDispersion /= _points.Count;
        _avgOffline /= _points.Count;
        _avgTendency /= _points.Count;
        _avgSideAngle /= _points.Count;

        _avgTendencyString = BagMappingPointSetup.GetTendency(_avgTendency);
        _avgSideAngleString = BagMappingPointSetup.GetSideAngleString(_avgSideAngle);

        _isCalculated = true;
    }

    private void ResetLocalValues()
    {
        _avgCarryGAP = _avgTotalGAP = _avgTotalDispersion = _avgCarryDispersion = _avgOffline = _avgTendency = _avgSideAngle = 0;
        _avgTendencyString = _avgSideAngleString = string.Empty;
    }

    public void Reset()
    {
        ResetLocalValues();

        // _points must be set here, since it is iterated without a null check.
        foreach (var point in _points)
        {
            point.Reset();
        }

        // A reset starts a new session time, and the cleared flag makes the next read recalculate.
        GameStartTime = DateTime.Now.ToLocalTime();
        _isCalculated = false;
    }

    private void CheckCalculated()
    {
        if (!_isCalculated)
            Calculate();
    }

    private void SortPoints()
    {
        if (_isTotalSelected)
        {
            _sortedPoints = _points.OrderBy(setup => setup.AvgTotal).ToList();
        }
        else
        {
            _sortedPoints = _points.OrderBy(setup => setup.AvgCarry).ToList();
        }
    }

    private void CalculateGapValues()
    {
        // A single club has no neighbour, so no gap values or closest and farthest pairs are set.
        if (_points.Count == 1)
            return;

        // Starting at the float extremes lets the first real gap replace both the minimum and the
        // maximum.
        var minGapDistance = float.MaxValue;
        var minGapFirst = string.Empty;
        var minGapSecond = string.Empty;

        var maxGapDistance = float.MinValue;
        var maxGapFirst = string.Empty;
        var maxGapSecond = string.Empty;

        for (var i = 0; i < _sortedPoints.Count; i++)
        {
            // The last club in the sort has no next club, so it receives null.
            var pointNext = i == _sortedPoints.Count - 1 ? null : _sortedPoints[i + 1];
            _sortedPoints[i].CalculateNextPointGAPValues(pointNext);

            if (i > 0)
            {
                _sortedPoints[i].SetPrevPointGapValues(_sortedPoints[i - 1]);
                // The gap compared matches the sort basis, total or carry. For example, if the
                // second and third clubs report previous gaps of 12 and then 8, the closest pair
                // is the second and third clubs with 8 and the farthest pair is the first and
                // second with 12. Strict comparisons keep the first pair found on ties.
                var gap = IsTotalSelected ? _sortedPoints[i].GAPTotalPrevPoint : _sortedPoints[i].GAPCarryPrevPoint;

                if (gap < minGapDistance)
                {
                    minGapDistance = gap;
                    minGapFirst = _sortedPoints[i - 1].ClubName;
                    minGapSecond = _sortedPoints[i].ClubName;
                }

                if (gap > maxGapDistance)
                {
                    maxGapDistance = gap;
                    maxGapFirst = _sortedPoints[i - 1].ClubName;
                    maxGapSecond = _sortedPoints[i].ClubName;
                }
            }
            else
            {
                // The first club in the sort has no previous club.
                _sortedPoints[i].SetPrevPointGapValues(null);
            }
        }

        _closestGap = new ClubsGap {FirstClub = minGapFirst, SecondClub = minGapSecond, GapDistance = minGapDistance};
        _farthestGap = new ClubsGap {FirstClub = maxGapFirst, SecondClub = maxGapSecond, GapDistance = maxGapDistance};
    }

    /// <summary>
    /// Names the two neighbouring clubs and the distance between them; the default is two empty
    /// names and zero.
    /// </summary>
    public class ClubsGap
    {
        public string FirstClub;
        public string SecondClub;
        public float GapDistance;

        public ClubsGap()
        {
            FirstClub = string.Empty;
            SecondClub = string.Empty;
            GapDistance = 0;
        }
    }
}
