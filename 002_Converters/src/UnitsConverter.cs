using System;
using System.Text.RegularExpressions;

/// <summary>
/// The distance units of the program: yards or metres. Distances are kept in yards and shown in
/// the current units; OnUnitsChanged tells the views when the units switch.
/// </summary>
public class UnitsConverter
{
    private const float MetersPerYard = 0.9144f;

    private static UnitsConverter _instance;

    public static UnitsConverter Instance
    {
        get { return _instance ?? (_instance = new UnitsConverter()); }
    }

    public event Action OnUnitsChanged;

    public bool IsMetric { get; private set; }

    public static string CurrentDistanceUnitsShort
    {
        get { return Instance.IsMetric ? "M" : "YDS"; }
    }

    public float GetDistance(float yards)
    {
        return IsMetric ? yards * MetersPerYard : yards;
    }

    public void SetMetric(bool isMetric)
    {
        if (IsMetric == isMetric)
            return;
        IsMetric = isMetric;
        if (OnUnitsChanged != null)
            OnUnitsChanged();
    }

    /// <summary>
    /// A unit label's text with its unit words in the current units: YARDS and YDS, or METERS and M.
    /// </summary>
    public string GetUnits(string text)
    {
        if (IsMetric)
            return Regex.Replace(text, @"\b(YARDS|YDS)\b", m => m.Value == "YARDS" ? "METERS" : "M");
        return Regex.Replace(text, @"\b(METERS|M)\b", m => m.Value == "METERS" ? "YARDS" : "YDS");
    }
}
