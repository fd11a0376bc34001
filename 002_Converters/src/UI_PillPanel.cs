using UnityEngine;

/// <summary>
/// The challenge's distance pill: the game's title, the distance to the pin before the shot, and the
/// distance of the ball after it.
/// </summary>
public class UI_PillPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private UILabel _caption;
    [SerializeField]
    private UILabel _distance;
    [SerializeField]
    private UILabel _feet;

    public void SetUp(CGameManager.GAME_RULES_TYPE gameRules)
    {
        switch (gameRules)
        {
            case CGameManager.GAME_RULES_TYPE.ClosestToPin:
                _title.text = "CLOSEST TO PIN";
                break;
            case CGameManager.GAME_RULES_TYPE.LongDrive:
                _title.text = "LONG DRIVE";
                break;
            case CGameManager.GAME_RULES_TYPE.Bullseye:
                _title.text = "TARGET PRACTICE";
                break;
            default:
                _title.text = string.Empty;
                break;
        }
    }

    public void Display(bool show)
    {
        gameObject.SetActive(show);
    }

    public void DoPreShot()
    {
        _caption.text = "TO PIN";
        _distance.text = string.Empty;
        _feet.text = string.Empty;
    }

    public void DoPostShot()
    {
        _caption.text = "DISTANCE";
    }

    public void UpdateDistance(int distance)
    {
        _distance.text = distance + " " + UnitsConverter.CurrentDistanceUnitsShort;
    }

    /// <summary>
    /// The distance in whole inches, shown in feet and inches.
    /// </summary>
    public void UpdateDistanceFeet(int inches)
    {
        _feet.text = string.Format("{0} FT {1} IN", inches / 12, inches % 12);
    }
}
