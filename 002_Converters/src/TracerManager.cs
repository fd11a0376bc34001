using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ball tracers of the session: each flight's path with its colour (-1 for plain), how many of
/// the latest are displayed, and whether balls on the tee or in flight get one.
/// </summary>
public class TracerManager : MonoBehaviour
{
    public enum TRACER_AMOUNT
    {
        NONE,
        ONE,
        ALL
    }

    public static TracerManager instance;

    private readonly List<KeyValuePair<TFlightTrajectory, int>> _tracers = new List<KeyValuePair<TFlightTrajectory, int>>();

    public TRACER_AMOUNT DisplayAmount { get; private set; }
    public bool IncludeBallsOnTeeOrFlight { get; private set; }
    public int TracerCount { get { return _tracers.Count; } }

    void Awake()
    {
        instance = this;
        DisplayAmount = TRACER_AMOUNT.ALL;
    }

    public void AddTracer(TFlightTrajectory path, int colorIndex)
    {
        _tracers.Add(new KeyValuePair<TFlightTrajectory, int>(path, colorIndex));
    }

    public void ChangeTracerDisplay(TRACER_AMOUNT amount)
    {
        DisplayAmount = amount;
    }

    public void DestroyLastAmount(int count)
    {
        int removed = Mathf.Min(count, _tracers.Count);
        _tracers.RemoveRange(_tracers.Count - removed, removed);
    }

    public void SetIncludeBallsOnTeeOrFlight(bool include)
    {
        IncludeBallsOnTeeOrFlight = include;
    }
}
