using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The challenge leaderboard: a row for every shot of the game, best first, with the leaderboard
/// and exit buttons of Panel_UI_ChallengesLBandExit. At the end of the game it names the winner and
/// offers the game's exit choices.
/// </summary>
public class CLeaderboardUIManager : MonoBehaviour
{
    private const string RowPrefabPath = "Prefabs/Challenges/LeaderboardRow";

    public static CLeaderboardUIManager instance;

    public bool isDisplaying;

    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private GameObject _rows;
    [SerializeField]
    private UILabel _winner;
    [SerializeField]
    private UIEventListener _playAgainButton;

    private readonly List<UILabel> _places = new List<UILabel>();
    private GameObject _buttons;
    private bool _isEndGame;
    private uint _players;

    void Awake()
    {
        instance = this;
        _buttons = transform.FindChild("Panel_UI_ChallengesLBandExit").gameObject;
        _buttons.transform.FindChild("LeaderboardButton").GetComponent<UIEventListener>().onClick = go => DisplayScreen(!isDisplaying);
        _buttons.transform.FindChild("ExitButton").GetComponent<UIEventListener>().onClick = go => CGameManager.instance.RequestExitGame();
        _playAgainButton.onClick = go => UI_PlayAgainManager.instance.Show();
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// A row for each shot the game will have: every player's shot of every round.
    /// </summary>
    public void SetupUILeaderboard(uint players, bool higherIsBetter, uint rounds)
    {
        DestroyRows();
        _players = players;
        var prefab = Resources.Load<GameObject>(RowPrefabPath);
        for (int i = 1; i <= players * rounds; i++)
        {
            var row = NGUITools.AddChild(_rows, prefab).GetComponent<UILabel>();
            row.name = "Place" + i;
            _places.Add(row);
        }
        ResetUILaederboard();
    }

    /// <summary>
    /// Fills the rows of the shots played so far from the score card's places.
    /// </summary>
    public void PopulateLeaderboard(uint shotCount, bool higherIsBetter)
    {
        var scoreCard = CGameScoreCard.instance;
        for (uint place = 1; place <= shotCount && place <= _places.Count; place++)
        {
            float score = scoreCard.GetPlayerScoreAtLeaderboardPlace(place);
            if (score >= 0f)
            {
                _places[(int)place - 1].text = place + ". " + scoreCard.GetPlayerNameAtLeaderboardPlace(place) + "  "
                    + CGameScoreCard.GetFormattedScoreWithUnits(score, scoreCard.PointsType);
            }
        }
    }

    public void DisplayScreen(bool show)
    {
        isDisplaying = show;
        _title.gameObject.SetActive(show);
        _rows.SetActive(show);
        _winner.gameObject.SetActive(show && _isEndGame);
        _playAgainButton.gameObject.SetActive(show && _isEndGame);
    }

    /// <summary>
    /// Shows the final leaderboard with the winner and the way on to the game's exit choices.
    /// </summary>
    public void SwitchToEndGameLeaderboard()
    {
        _isEndGame = true;
        _title.text = "FINAL LEADERBOARD";
        _winner.text = _players > 1 ? "WINNER: " + CGameScoreCard.instance.GetPlayerNameByWinningRank(1) : "GAME OVER";
        DisplayScreen(true);
    }

    public void DisableEndGameLeaderboard()
    {
        _isEndGame = false;
        _title.text = "LEADERBOARD";
        DisplayScreen(isDisplaying);
    }

    public void ResetUILaederboard()
    {
        for (int i = 0; i < _places.Count; i++)
            _places[i].text = (i + 1) + ".";
    }

    /// <summary>
    /// Takes the leaderboard and its buttons off the screen as the game shuts down; the next game
    /// sets it up again.
    /// </summary>
    public void Destroy()
    {
        DisableEndGameLeaderboard();
        DisplayScreen(false);
        DestroyRows();
        _buttons.SetActive(false);
    }

    private void DestroyRows()
    {
        foreach (var row in _places)
            Object.Destroy(row.gameObject);
        _places.Clear();
    }
}
