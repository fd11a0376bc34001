/*
 * Header strip for the shot screen showing club progress and shot progress, with replay and delete
 * buttons. The owner assigns the click handlers through write-only properties and toggles both
 * buttons together with ShowButtons.
 */
using UnityEngine;

public class BagMappingPointInfoView : MonoBehaviour
{
    [SerializeField]
    UILabel _pointInfoLine;
    [SerializeField]
    UILabel _shotNumberLine;

    [SerializeField]
    UIEventListener _replayButton;
    [SerializeField]
    UIEventListener _deleteButton;

    public UIEventListener.VoidDelegate OnReplayButtonClick
    {
        set { _replayButton.onClick = value; }
    }

    public UIEventListener.VoidDelegate OnDeleteButtonClick
    {
        set { _deleteButton.onClick = value; }
    }

    public void ShowButtons(bool show)
    {
        _replayButton.gameObject.SetActive(show);
        _deleteButton.gameObject.SetActive(show);
    }

    public void UpdateInfo(int currentPointNumber, int maxPointsNumber, int shotNumber, int maxShots, string clubName)
    {
        // The numbers are shown as given: UpdateInfo(2, 14, 3, 5, name) gives "CLUB 2 OF 14: name"
        // and "SHOT 3 OF 5".
        _pointInfoLine.text = string.Format("CLUB {0} OF {1}: {2}", currentPointNumber, maxPointsNumber, clubName);
        _shotNumberLine.text = string.Format("SHOT {0} OF {1}", shotNumber, maxShots);
    }
}
