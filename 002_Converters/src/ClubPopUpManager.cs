using UnityEngine;

/// <summary>
/// The club selection: the club shown to the player and given to the next flights.
/// </summary>
public class ClubPopUpManager : MonoBehaviour
{
    public static ClubPopUpManager instance;

    [SerializeField]
    private UILabel _clubName;

    void Awake()
    {
        instance = this;
    }

    public string ClubName { get; private set; }

    public void SetClub(string clubName)
    {
        ClubName = clubName;
        _clubName.text = clubName;
    }
}
