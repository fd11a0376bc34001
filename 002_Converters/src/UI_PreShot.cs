using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The panel before each shot: the player whose turn it is (the PlayerName label), the round and
/// the player's score in each round so far.
/// </summary>
public class UI_PreShot : MonoBehaviour
{
    public static UI_PreShot instance;

    public bool isActive;

    [SerializeField]
    private UILabel _round;
    [SerializeField]
    private UILabel _scores;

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
    /// Shows or hides the panel's widgets.
    /// </summary>
    public void SetActive(bool active)
    {
        isActive = active;
        foreach (Transform child in transform)
            child.gameObject.SetActive(active);
    }

    /// <summary>
    /// The player's scores, one a round, negative for rounds not yet played.
    /// </summary>
    public void SetScoresForRoundsAndTurns(string playerName, IList<float> scores, int rounds, CGameScoreCard.POINTS_TYPE pointsType, uint currentRound)
    {
        transform.FindChild("PlayerName").GetComponent<UILabel>().text = playerName;
        _round.text = "ROUND " + currentRound + " OF " + rounds;
        var texts = new List<string>();
        for (int i = 0; i < rounds; i++)
            texts.Add("R" + (i + 1) + ": " + (scores[i] < 0f ? "-" : CGameScoreCard.GetFormattedScoreWithUnits(scores[i], pointsType)));
        _scores.text = string.Join("   ", texts);
    }
}
