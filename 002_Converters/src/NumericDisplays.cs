/*
 * Keeps the session's flights in a list and shows carry, total and shot count; each change
 * (adding, deleting, a new session, forcing zero, or a units change heard through OnUnitsChanged)
 * rebuilds all three labels in Refresh from the last flight. Awake registers the static instance
 * and subscribes; OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dials' numbers: the session's shots, with the last one's carry and total shown in the current
/// units, or zero while the distance display is forced to zero.
/// </summary>
public class NumericDisplays : MonoBehaviour
{
    public static NumericDisplays instance;

    [SerializeField]
    private UILabel _carry;
    [SerializeField]
    private UILabel _total;
    [SerializeField]
    private UILabel _shotCount;

    private readonly List<TFlightData> _sessionShots = new List<TFlightData>();
    private bool _isDistanceForcedZero;

    void Awake()
    {
        instance = this;
        UnitsConverter.Instance.OnUnitsChanged += Refresh;
        Refresh();
    }

    void OnDestroy()
    {
        UnitsConverter.Instance.OnUnitsChanged -= Refresh;
        if (instance == this)
            instance = null;
    }

    public void AddShot(TFlightData flight)
    {
        _sessionShots.Add(flight);
        Refresh();
    }

    public void NewSession()
    {
        _sessionShots.Clear();
        Refresh();
    }

    public void DeleteCountOfShots(int count)
    {
        // Removes from the end, capped at the list's size: count 2 with five shots drops the last
        // two; count 5 with three shots empties the list.
        int removed = Mathf.Min(count, _sessionShots.Count);
        _sessionShots.RemoveRange(_sessionShots.Count - removed, removed);
        Refresh();
    }

    public void DeleteCurrentShot()
    {
        DeleteCountOfShots(1);
    }

    public void ReplayShot()
    {
        CSimulationManager.instance.ReplayMostRecentFlight();
    }

    public void ForceDistanceDisplayZero(bool isForced)
    {
        _isDistanceForcedZero = isForced;
        Refresh();
    }

    private void Refresh()
    {
        // The shot count below still shows the real number while the distances read zero.
        var last = _sessionShots.Count == 0 || _isDistanceForcedZero ? null : _sessionShots[_sessionShots.Count - 1];
        string units = UnitsConverter.CurrentDistanceUnitsShort;
        int carry = last == null ? 0 : Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(last.carry));
        int roll = last == null ? 0 : Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(last.roll));
        _carry.text = string.Format("CARRY {0} {1}", carry, units);
        // Total adds the already rounded carry and roll, so carry 150.4 and roll 10.4 show 160,
        // not 161.
        _total.text = string.Format("TOTAL {0} {1}", carry + roll, units);
        _shotCount.text = string.Format("SHOTS {0}", _sessionShots.Count);
    }
}
