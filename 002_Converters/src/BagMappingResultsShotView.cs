using UnityEngine;

/// <summary>
/// One row of a club's shot table: the shot's number, distance, offline and shape.
/// </summary>
public class BagMappingResultsShotView : MonoBehaviour
{
    /// <summary>The row's height in pixels; the table lays its rows out one Height apart.</summary>
    public float Height = 30f;
    public UILabel ShotNumber;
    public UILabel Distance;
    public UILabel Offline;
    public UILabel Shape;
}
