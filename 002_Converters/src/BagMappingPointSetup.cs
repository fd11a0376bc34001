/*
 * Collects the shots hit with one club and derives summary statistics from them on demand:
 * averages, longest and shortest distances, a side-spin tendency label, landing center points, the
 * widest-apart pair of shots, a dispersion ellipse and an averaged trajectory. Adding, removing or
 * clearing shots drops the calculated flag, and most statistic getters call CheckCalculated, so
 * the next read reruns Calculate over the whole list. Calculate's steps run in a fixed order
 * because later steps read earlier results: center points feed the farthest-pair search, whose
 * indices and distance feed the ellipse. Gap values to neighbouring setups are filled separately,
 * after calculation, through CalculateNextPointGAPValues and SetPrevPointGapValues.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

public class BagMappingPointSetup
{
    public string ClubName;

    /// <summary>
    /// Owned list of shots; outside code sees it only through the read-only Shots wrapper, so
    /// changes must go through AddShot, RemoveShot, RemoveShotAt or Reset to keep the calculated
    /// flag honest.
    /// </summary>
    private readonly List<BagMappingShotData> _shots;

    private bool _isCalculated;
    private float _avgCarry;
    private float _avgTotal;
    private float _avgRoll;
    private float _avgOffline;
    private float _avgSideSpin;
    private float _avgSideAngle;
    private float _totalFarthestDistance;
    private float _carryFarthestDistance;
    private float _longestShotCarry;
    private float _longestShotTotal;
    private float _shortestShotCarry;
    private float _shortestShotTotal;
    private float _totalEllipseAYards;
    private float _totalEllipseBYards;
    private float _carryEllipseAYards;
    private float _carryEllipseBYards;
    /// <summary>
    /// Index fields hold positions in _shots and are only meaningful until the list changes and
    /// Calculate runs again.
    /// </summary>
    private int _totalFarthestShotIndex1;
    private int _totalFarthestShotIndex2;
    private int _carryFarthestShotIndex1;
    private int _carryFarthestShotIndex2;
    private string _tendencyString;
    private float _totalEllipseAngle;
    private float _carryEllipseAngle;
    private Vector2 _totalCenterPoint;
    private Vector2 _carryCenterPoint;
    private Vector2 _totalEllipseCenterPoint;
    private Vector2 _carryEllipseCenterPoint;
    private float _gapCarryPrevPoint;
    private float _gapTotalPrevPoint;
    private float _gapCarryNextPoint;
    private float _gapTotalNextPoint;
    /// <summary>
    /// Stays null until the first Calculate, which is why the trajectory getters call
    /// CheckCalculated before dereferencing it.
    /// </summary>
    private TFlightTrajectory _avgTrajectory;

    public BagMappingPointSetup(string clubName)
    {
        _shots = new List<BagMappingShotData>();

        ClubName = clubName;
    }
    
    public ReadOnlyCollection<BagMappingShotData> Shots { get { return _shots.AsReadOnly(); } }
    public bool IsCalculated { get { return _isCalculated; } }

    public IList<TFlightPoint> AvgTotalTrajectory {
        get {
            CheckCalculated();
            return _avgTrajectory.TotalTrajectory;
        }
    }

    public IList<TFlightPoint> AvgCarryTrajectory {
        get {
            CheckCalculated();
            return _avgTrajectory.CarryTrajectory;
        }
    }

    public float AvgOffline { get { CheckCalculated(); return _avgOffline; } }
    public float AvgCarry { get { CheckCalculated(); return _avgCarry; } }
    public float AvgTotal { get { CheckCalculated(); return _avgTotal; } }
    public float AvgRoll { get { CheckCalculated(); return _avgRoll; } }
    public float AvgSideAngle { get { CheckCalculated(); return _avgSideAngle; } }
    public float AvgTendency { get { CheckCalculated(); return _avgSideSpin; } }
    public string TendencyString { get { CheckCalculated(); return _tendencyString; } }
    /// <summary>
    /// Reports twice the larger semi-axis, for example A = 12 and B = 5 gives 24. These two getters
    /// read the stored radii without calling CheckCalculated, so they reflect whatever the last
    /// calculation left.
    /// </summary>
    public float TotalDispersion { get { return Mathf.Max(_totalEllipseAYards, _totalEllipseBYards) * 2f; } }
    public float CarryDispersion { get { return Mathf.Max(_carryEllipseAYards, _carryEllipseBYards) * 2f; } }
    public float TotalEllipseAYards { get { CheckCalculated(); return _totalEllipseAYards; } }
    public float CarryEllipseAYards { get { CheckCalculated(); return _carryEllipseAYards; } }
    public float TotalEllipseBYards { get { CheckCalculated(); return _totalEllipseBYards; } }
    public float CarryEllipseBYards { get { CheckCalculated(); return _carryEllipseBYards; } }
    public float TotalEllipseAngle { get { CheckCalculated(); return _totalEllipseAngle; } }
    public float CarryEllipseAngle { get { CheckCalculated(); return _carryEllipseAngle; } }
    public Vector2 TotalCenterPoint { get { CheckCalculated(); return _totalCenterPoint; } }
    public Vector2 CarryCenterPoint { get { CheckCalculated(); return _carryCenterPoint; } }
    public Vector2 TotalEllipseCenterPoint { get { CheckCalculated(); return _totalEllipseCenterPoint; } }
    public Vector2 CarryEllipseCenterPoint { get { CheckCalculated(); return _carryEllipseCenterPoint; } }
    public float TotalFarthestDistance { get { CheckCalculated(); return _totalFarthestDistance; } }
    public float CarryFarthestDistance { get { CheckCalculated(); return _carryFarthestDistance; } }
    /// <summary>
    /// The index getters widen the stored int positions to float.
    /// </summary>
    public float TotalFarthestShotIndex1 { get { CheckCalculated(); return _totalFarthestShotIndex1; } }
    public float CarryFarthestShotIndex1 { get { CheckCalculated(); return _carryFarthestShotIndex1; } }
    public float TotalFarthestShotIndex2 { get { CheckCalculated(); return _totalFarthestShotIndex2; } }
    public float CarryFarthestShotIndex2 { get { CheckCalculated(); return _carryFarthestShotIndex2; } }
    /// <summary>
    /// Gap getters may trigger Calculate, and Calculate zeroes every gap field, so after a shot
    /// change the gaps read as 0 until CalculateNextPointGAPValues and SetPrevPointGapValues are
    /// called again.
    /// </summary>
    public float GAPCarryPrevPoint { get { CheckCalculated(); return _gapCarryPrevPoint; } }
    public float GAPTotalPrevPoint { get { CheckCalculated(); return _gapTotalPrevPoint; } }
    public float GAPCarryNextPoint { get { CheckCalculated(); return _gapCarryNextPoint; } }
    public float GAPTotalNextPoint { get { CheckCalculated(); return _gapTotalNextPoint; } }
    public float LongestShotCarry { get { CheckCalculated(); return _longestShotCarry; } }
    public float LongestShotTotal { get { CheckCalculated(); return _longestShotTotal; } }
    public float ShortestShotCarry { get { CheckCalculated(); return _shortestShotCarry; } }
    public float ShortestShotTotal { get { CheckCalculated(); return _shortestShotTotal; } }

    public void AddShot(BagMappingShotData shot)
    {
        // A shot already present, as judged by List.Contains, is ignored and leaves the calculated
        // results valid.
        if (_shots.Contains(shot))
        {
            return;
        }

        _shots.Add(shot);
        _isCalculated = false;
    }

    public void RemoveShot(BagMappingShotData shot)
    {
        if (_shots.Contains(shot))
        {
            _shots.Remove(shot);
            _isCalculated = false;
        }
    }

    public void RemoveShotAt(int index)
    {
        // Indices at or past the end are logged and the list is left unchanged.
        if (index >= _shots.Count)
        {
            AppLog.LogError("Shots doesn't contain shot with index " + index, true);
            return;
        }
        
        _shots.RemoveAt(index);
        _isCalculated = false;
    }

    public void Calculate()
    {
        if (_isCalculated)
        {
            return;
        }

        // The flag is set before the steps run, so a getter reached while they run returns the
        // value in progress instead of starting Calculate again.
        _isCalculated = true;
        // Clearing first matters because the ellipse step returns early for fewer than three shots
        // and would otherwise leave radii from an earlier, larger shot set.
        ResetLocalValues();
        CalculateAvgValues();
        CalculateTendency();
        SearchCenterPoint();
        SearchFarthestShots();
        CalculateDispersionEllipse();
        // Averages the raw flight data of every shot, independent of the unit-converted averages
        // computed above.
        _avgTrajectory = TFlightData.CalculateAverageTrajectory(_shots.Select(data => data.ShotFlightData).ToList(), 100);
    }

    public void CalculateNextPointGAPValues(BagMappingPointSetup nextPointSetup)
    {
        if (nextPointSetup != null)
        {
            // The neighbour is calculated first so its AvgCarry and AvgTotal are current; this
            // instance's own averages are read directly, so this instance must already be
            // calculated and must not be recalculated afterwards, since Calculate zeroes the gaps
            // again.
            if (!nextPointSetup.IsCalculated)
            {
                nextPointSetup.Calculate();
            }
            // Gaps are absolute differences, for example average carries of 150 and 138 give 12
            // whichever setup is longer.
            _gapCarryNextPoint = Mathf.Abs(_avgCarry - nextPointSetup.AvgCarry);
            _gapTotalNextPoint = Mathf.Abs(_avgTotal - nextPointSetup.AvgTotal);
        }
        else
        {
            _gapCarryNextPoint = _gapTotalNextPoint = 0f;
        }
    }

    public void SetPrevPointGapValues(BagMappingPointSetup prevPointSetup)
    {
        if (prevPointSetup != null)
        {
            // Copies the previous setup's next-point gaps, so the previous setup must have had
            // CalculateNextPointGAPValues called with this setup first.
            _gapCarryPrevPoint = prevPointSetup.GAPCarryNextPoint;
            _gapTotalPrevPoint = prevPointSetup.GAPTotalNextPoint;
        }
        else
        {
            _gapCarryPrevPoint = _gapTotalPrevPoint = 0f;
        }
    }

    public void Reset()
    {
        ResetLocalValues();
        _shots.Clear();
        _isCalculated = false;
    }

    public static string GetTendency(float sideSpin)
    {
        // Only the sign matters: positive side spin is labelled FADE, negative DRAW, and exactly
        // zero CENTER.
        if (sideSpin > 0)
        {
            return "FADE";
        }

        if (sideSpin < 0)
        {
            return "DRAW";
        }

        return "CENTER";
    }

    public static string GetSideAngleString(float sideAngle)
    {
        if (sideAngle > 0)
        {
            return "PULL";
        }

        if (sideAngle < 0)
        {
            return "PUSH";
        }

        return "CENTER";
    }

    public static string GetOfflineString(float offline)
    {
        if (offline > 0)
        {
            return "RIGHT";
        }

        if (offline < 0)
        {
            return "LEFT";
        }

        return "CENTER";
    }

    public List<BagMappingShotData> GetSortedByMaxDistanceShots()
    {
        var list = new List<BagMappingShotData>(_shots);
        // Returns a copy sorted ascending by raw carry plus roll, so the shortest shot comes
        // first; ties keep insertion order because OrderBy is stable.
        return list.OrderBy(data => data.ShotFlightData.carry + data.ShotFlightData.roll).ToList();
    }

    private void CheckCalculated()
    {
        if (_isCalculated)
        {
            return;
        }

        Calculate();
    }
    
    private void ResetLocalValues()
    {
        _avgCarry = _avgTotal = _avgRoll = _totalFarthestDistance = _carryFarthestDistance
            = _avgOffline = _totalEllipseAYards = _carryEllipseAYards
            = _totalEllipseBYards = _carryEllipseBYards = _totalEllipseAngle = _carryEllipseAngle = _avgSideSpin = _avgSideAngle
            = _longestShotCarry = _longestShotTotal = _shortestShotCarry = _shortestShotTotal = 0f;

        _totalFarthestShotIndex1 = _totalFarthestShotIndex2 = _carryFarthestShotIndex1 = _carryFarthestShotIndex2 = 0;
        _tendencyString = string.Empty;
        _totalCenterPoint = _carryCenterPoint = _totalEllipseCenterPoint = _carryEllipseCenterPoint = Vector2.zero;
        _gapCarryPrevPoint = _gapTotalPrevPoint = _gapCarryNextPoint = _gapTotalNextPoint = 0f;
    }

    private void CalculateAvgValues()
    {
        // With no shots every average stays at the zero written by ResetLocalValues.
        if (_shots == null || _shots.Count == 0)
        {
            return;
        }

        _avgCarry = _avgTotal = _avgRoll = _avgOffline = _avgSideSpin = _avgSideAngle = 0f;
        // Starting extremes at float.MinValue and float.MaxValue makes the first shot set both the
        // longest and the shortest values.
        _longestShotCarry = _longestShotTotal = float.MinValue;
        _shortestShotCarry = _shortestShotTotal = float.MaxValue;
        
        foreach (var data in _shots)
        {
            // Carry and roll are converted to display units and rounded per shot, so the averages
            // and extremes work in whole units, while offline, side spin and side angle are summed
            // unconverted.
            var carry = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(data.ShotFlightData.carry));
            var roll = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(data.ShotFlightData.roll));
            _avgCarry += carry;
            _avgRoll += roll;
            _avgOffline += data.ShotFlightData.offline;
            _avgSideSpin += data.ShotFlightData.sideSpin;
            _avgSideAngle += data.ShotFlightData.side;

            if (carry > _longestShotCarry)
            {
                _longestShotCarry = carry;
            }
            if (carry < _shortestShotCarry)
            {
                _shortestShotCarry = carry;
            }

            var total = carry + roll;
            if (total > _longestShotTotal)
            {
                _longestShotTotal = total;
            }
            if (total < _shortestShotTotal)
            {
                _shortestShotTotal = total;
            }
        }

        // The summed float is cast to int and divided by the int count, which truncates: carries
        // 150 and 151 sum to 301 and give 150, not 150.5.
        _avgCarry = (int)_avgCarry / _shots.Count;
        _avgRoll = (int)_avgRoll / _shots.Count;
        // Total is the sum of the truncated averages rather than the mean of per-shot totals:
        // carries 150 and 151 with rolls 10 and 11 give 150 + 10 = 160, while the per-shot totals
        // 160 and 162 average 161.
        _avgTotal = _avgCarry + _avgRoll;
        _avgOffline /= _shots.Count;
        _avgSideSpin /= _shots.Count;
        _avgSideAngle /= _shots.Count;
    }

    private void CalculateTendency()
    {
        _tendencyString = GetTendency(_avgSideSpin);
    }

    private void SearchCenterPoint()
    {
        // Center points are the plain mean of each shot's total and carry landing positions;
        // SearchFarthestShots measures shot offsets relative to them.
        foreach (var data in _shots)
        {
            _totalCenterPoint += data.TotalBallPosition;
            _carryCenterPoint += data.CarryBallPosition;
        }

        _totalCenterPoint /= _shots.Count;
        _carryCenterPoint /= _shots.Count;
    }
    
    private void SearchFarthestShots()
    {
        _totalFarthestDistance = _carryFarthestDistance = 0f;
        _totalFarthestShotIndex1 = _totalFarthestShotIndex2 = _carryFarthestShotIndex1 = _carryFarthestShotIndex2 = 0;

        // A single shot has no pair, so distance and indices stay zero.
        if (_shots.Count < 2)
        {
            return;
        }

        // Every ordered pair is visited, so each pair is checked twice; the strict greater-than
        // keeps the first pair found, which has i smaller than j.
        for (int i = 0; i < _shots.Count; i++)
        {
            for (int j = 0; j < _shots.Count; j++)
            {
                if (i == j)
                {
                    continue;
                }

                var totalDist = Vector2.Distance(
                    _shots[i].GetShotOffset(_totalCenterPoint, true),
                    _shots[j].GetShotOffset(_totalCenterPoint, true));
                var carryDist = Vector2.Distance(
                    _shots[i].GetShotOffset(_carryCenterPoint, false),
                    _shots[j].GetShotOffset(_carryCenterPoint, false));

                if (totalDist > _totalFarthestDistance)
                {
                    _totalFarthestDistance = totalDist;
                    _totalFarthestShotIndex1 = i;
                    _totalFarthestShotIndex2 = j;
                }
                if (carryDist > _carryFarthestDistance)
                {
                    _carryFarthestDistance = carryDist;
                    _carryFarthestShotIndex1 = i;
                    _carryFarthestShotIndex2 = j;
                }
            }
        }
    }

    private void CalculateDispersionEllipse()
    {
        // The ellipse needs the two farthest shots for the long axis plus at least one other shot
        // to size the short axis, so with fewer than three shots all ellipse fields stay zero.
        if (_shots.Count < 3)
        {
            return;
        }

        // The semi-major axis is half the distance between the farthest pair.
        _totalEllipseAYards = _totalFarthestDistance / 2f;
        _carryEllipseAYards = _carryFarthestDistance / 2f;

        var shotA = _shots[_totalFarthestShotIndex1].GetShotOffset(_totalCenterPoint, true);
        var shotB = _shots[_totalFarthestShotIndex2].GetShotOffset(_totalCenterPoint, true) - shotA;

        var shotA1 = _shots[_carryFarthestShotIndex1].GetShotOffset(_carryCenterPoint, false);
        var shotB1 = _shots[_carryFarthestShotIndex2].GetShotOffset(_carryCenterPoint, false) - shotA1;

        // The ellipse center is the midpoint of the farthest pair: offsets (0,0) and (10,4) give
        // shotB = (10,4) and a center of (5,2), with A about 5.39.
        _totalEllipseCenterPoint = shotA + shotB / 2f;
        // The long-axis angle comes from the direction vector between the two farthest shots, and
        // the short axis is then sized with that same angle.
        _totalEllipseAngle = EllipseTexture.CalculateAngle(shotB);
        _totalEllipseBYards = SearchMaxEllipseB(_totalEllipseCenterPoint, _totalEllipseAYards, _totalEllipseAngle, true);

        _carryEllipseCenterPoint = shotA1 + shotB1 / 2f;
        _carryEllipseAngle = EllipseTexture.CalculateAngle(shotB1);
        _carryEllipseBYards = SearchMaxEllipseB(_carryEllipseCenterPoint, _carryEllipseAYards, _carryEllipseAngle, false);

    }

    private float SearchMaxEllipseB(Vector2 ellipseCenterPoint, float ellipseA, float angle, bool isTotal)
    {
        // Starts at float.MinValue, and that value is returned unchanged if every remaining shot
        // produces infinity or NaN.
        var b = float.MinValue;
		
        for (int i = 0; i < _shots.Count; i++)
        {
            // The two farthest shots define the long axis and are skipped, since they lie on it
            // and would not size the short axis.
            if (isTotal && (i == _totalFarthestShotIndex1 || i == _totalFarthestShotIndex2))
            {
                continue;
            }

            if (!isTotal && (i == _carryFarthestShotIndex1 || i == _carryFarthestShotIndex2))
            {
                continue;
            }

            var p = _shots[i].GetShotOffset(isTotal ? _totalCenterPoint : _carryCenterPoint, isTotal);
            // Computes the semi-minor axis that would make the ellipse pass through this shot;
            // keeping the largest makes the ellipse reach the widest shot that is not an endpoint.
            var bTemp = EllipseTexture.CalcEllipseB(p.x, p.y, ellipseCenterPoint.x, ellipseCenterPoint.y, angle, ellipseA);

            if (float.IsInfinity(bTemp) || float.IsNaN(bTemp))
            {
                continue;
            }
			
            if (bTemp > b)
            {
                b = bTemp;
            }
        }

        return b;
    }
}
