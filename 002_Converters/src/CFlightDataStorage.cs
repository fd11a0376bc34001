using System.Collections.Generic;

/// <summary>
/// The flights of the current session, in the order they arrived.
/// </summary>
public class CFlightDataStorage
{
    private static CFlightDataStorage _instance;
    private readonly List<TFlightData> _flights = new List<TFlightData>();

    public static CFlightDataStorage instance
    {
        get { return _instance ?? (_instance = new CFlightDataStorage()); }
    }

    public void AddFlight(TFlightData flight)
    {
        _flights.Add(flight);
    }

    /// <summary>
    /// Null when the session has no flight.
    /// </summary>
    public TFlightData GetMostRecentFlight()
    {
        return _flights.Count == 0 ? null : _flights[_flights.Count - 1];
    }

    public void ClearAllData()
    {
        _flights.Clear();
    }
}
