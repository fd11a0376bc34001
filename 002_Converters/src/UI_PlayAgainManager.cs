using UnityEngine;

/// <summary>
/// The choices after a challenge: the game's exit panel (new challenge, repeat challenge, exit),
/// opened from the final leaderboard.
/// </summary>
public class UI_PlayAgainManager : MonoBehaviour
{
    public static UI_PlayAgainManager instance;

    private GameObject _gameExitPanel;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// True while the exit choices show.
    /// </summary>
    public bool isActive
    {
        get
        {
            if (_gameExitPanel == null)
                _gameExitPanel = CManagerTrackedGameObjects.instance.FindGameObject("GameExitPanel");
            return _gameExitPanel.activeInHierarchy;
        }
    }

    public void Show()
    {
        CLeaderboardUIManager.instance.DisplayScreen(false);
        CGameManager.instance.RequestExitGame();
    }
}
