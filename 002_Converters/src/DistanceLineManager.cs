using UnityEngine;

/// <summary>
/// The line from the ball to the pin with its length in the current units: shown at the ball on the
/// tee before the shot and where it comes to rest after it.
/// </summary>
public class DistanceLineManager : MonoBehaviour
{
    [SerializeField]
    private UILabel _distance;

    private Transform _pin;
    private GameObject _target;
    private Vector3 _offset;

    public void SetUp()
    {
        _pin = CManagerTrackedGameObjects.instance.FindGameObject("Pin").transform;
        _target = null;
    }

    /// <summary>
    /// Starts the line at the object, without making it the line's parent.
    /// </summary>
    public void SoftAttach(GameObject target, Vector3 offset)
    {
        _target = target;
        _offset = offset;
        ReAttach();
    }

    /// <summary>
    /// Moves the line's start to where the attached object is now.
    /// </summary>
    public void ReAttach()
    {
        transform.position = _target.transform.position + _offset;
    }

    public void Present()
    {
        float yards = CSimulationManager.instance.CalculateDistanceYards(_pin.position, transform.position);
        _distance.text = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(yards)) + " " + UnitsConverter.CurrentDistanceUnitsShort;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
