using UnityEngine;

/// <summary>
/// A ball on the range: the path it flies and the marker that tags a player's best ball.
/// </summary>
public class CBall : MonoBehaviour
{
    [SerializeField]
    private UILabel _marker;

    private TFlightTrajectory _trajectory;

    void Awake()
    {
        HideMarker();
    }

    public TFlightTrajectory GetTrajectory()
    {
        return _trajectory;
    }

    public void SetTrajectory(TFlightTrajectory trajectory)
    {
        _trajectory = trajectory;
    }

    public void SetupMarker(int playerNumber)
    {
        _marker.text = "P" + playerNumber;
    }

    public void ShowMarker()
    {
        _marker.gameObject.SetActive(true);
    }

    public void HideMarker()
    {
        _marker.gameObject.SetActive(false);
    }
}
