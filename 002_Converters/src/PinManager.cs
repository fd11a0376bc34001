using UnityEngine;

/// <summary>
/// The pin's parts on the range and the settings toggle between showing the pin and the yard
/// markers.
/// </summary>
public class PinManager : MonoBehaviour
{
    public GameObject pinAndFlag;
    public GameObject theGreen;
    public GameObject targetRings;
    public GameObject yardMarkers;

    [SerializeField]
    private UIToggle _pinToggle;
    [SerializeField]
    private UIToggle _markersToggle;

    public void SetToggleToPin()
    {
        _pinToggle.value = true;
    }

    public void SetToggleToMarkers()
    {
        _markersToggle.value = true;
    }
}
