using System.Collections;
using UnityEngine;

/// <summary>
/// The challenge's settings panel: the players (each with handedness; player 1's is the golfer's
/// own setting), rounds, yards to the pin, the long drive's field width and the targets' difficulty,
/// with the challenge's rules shown as a tutorial until play begins. Its start button readies the
/// game. Typed numbers out of range are clamped into it; text that is no number is ignored.
/// </summary>
public class UI_Options : MonoBehaviour
{
    private const int MaxPlayers = 4;
    private const int MaxRounds = 10;
    private const int MinYardsToPin = 10;
    private const int MaxYardsToPin = 300;
    private const int MaxFieldWidth = 100;
    private const float TutorialFadeSeconds = 1f;

    public int playersPlaying = 1;
    public bool isReadyForGameStart;

    [SerializeField]
    private GameObject _page;
    [SerializeField]
    private UILabel _tutorial;

    private readonly bool[] _isLefty = new bool[MaxPlayers];
    private int _rounds = 3;
    private int _yardsToPin = 150;
    private int _fieldWidth = 30;
    private GameTypeTarget.TARGET_DIFFICULTY _difficulty = GameTypeTarget.TARGET_DIFFICULTY.MEDIUM;
    private bool _isTutorialActive;

    void Awake()
    {
        foreach (var input in new[] { "Players", "Rounds", "YardsToPin", "FieldWidth" })
            EventDelegate.Add(Part<UIInput>(input).onChange, ReadInputs);
        Part<UIEventListener>("Difficulty").onClick = go =>
        {
            _difficulty = (GameTypeTarget.TARGET_DIFFICULTY)(((int)_difficulty + 1) % 3);
            Refresh();
        };
        for (int i = 2; i <= MaxPlayers; i++)
        {
            int player = i - 1;
            Part<UIEventListener>("Player" + i).onClick = go =>
            {
                _isLefty[player] = !_isLefty[player];
                Refresh();
            };
        }
        Part<UIEventListener>("StartButton").onClick = go =>
        {
            _page.SetActive(false);
            isReadyForGameStart = true;
        };
    }

    /// <summary>
    /// Shows the settings, with the rows that the challenge being set up uses, and its tutorial.
    /// </summary>
    public void InitialSetUp()
    {
        var rules = CGameManager.instance.gameRulesType;
        isReadyForGameStart = false;
        Part<Transform>("YardsToPin").gameObject.SetActive(rules != CGameManager.GAME_RULES_TYPE.LongDrive);
        Part<Transform>("FieldWidth").gameObject.SetActive(rules == CGameManager.GAME_RULES_TYPE.LongDrive);
        Part<Transform>("Difficulty").gameObject.SetActive(rules == CGameManager.GAME_RULES_TYPE.Bullseye);
        switch (rules)
        {
            case CGameManager.GAME_RULES_TYPE.ClosestToPin:
                _tutorial.text = "LAND YOUR BALL CLOSEST TO THE PIN. THE CLOSEST BALL WINS.";
                break;
            case CGameManager.GAME_RULES_TYPE.LongDrive:
                _tutorial.text = "HIT YOUR LONGEST DRIVE. A DRIVE OUTSIDE THE FIELD SCORES 0.";
                break;
            default:
                _tutorial.text = "HIT THE TARGET: BULLSEYE 100, RING 1 50, RING 2 25 POINTS.";
                break;
        }
        _isTutorialActive = true;
        _tutorial.gameObject.SetActive(true);
        _page.SetActive(true);
        Refresh();
    }

    /// <summary>
    /// Left-handed or not, for a player counted from 1.
    /// </summary>
    public bool GetPlayerHandedness(int player)
    {
        return player == 1 ? ApplicationDataManager.instance.GetPlayerHandednessIsLefty() : _isLefty[player - 1];
    }

    public bool IsTotorialActive()
    {
        return _isTutorialActive;
    }

    public void TurnOffTutorial()
    {
        _isTutorialActive = false;
        _tutorial.gameObject.SetActive(false);
    }

    public void FadeOutTutorial()
    {
        _isTutorialActive = false;
        StartCoroutine(HideTutorialAfterFade());
    }

    public int GetNumberOfRounds()
    {
        return _rounds;
    }

    public float GetYardsToPin()
    {
        return _yardsToPin;
    }

    /// <summary>
    /// The long drive's field: yards either side of the centre line.
    /// </summary>
    public float GetDifficultyLongDrive()
    {
        return _fieldWidth;
    }

    public GameTypeTarget.TARGET_DIFFICULTY GetDifficultyTarget()
    {
        return _difficulty;
    }

    private IEnumerator HideTutorialAfterFade()
    {
        yield return new WaitForSeconds(TutorialFadeSeconds);
        _tutorial.gameObject.SetActive(false);
    }

    private void ReadInputs()
    {
        playersPlaying = Read("Players", playersPlaying, 1, MaxPlayers);
        _rounds = Read("Rounds", _rounds, 1, MaxRounds);
        _yardsToPin = Read("YardsToPin", _yardsToPin, MinYardsToPin, MaxYardsToPin);
        _fieldWidth = Read("FieldWidth", _fieldWidth, 1, MaxFieldWidth);
        Refresh();
    }

    private int Read(string input, int current, int min, int max)
    {
        int value;
        return int.TryParse(Part<UIInput>(input).value, out value) ? Mathf.Clamp(value, min, max) : current;
    }

    /// <summary>
    /// Writes the values in use back into the fields and shows a handedness row for each player.
    /// </summary>
    private void Refresh()
    {
        Part<UIInput>("Players").label.text = playersPlaying.ToString();
        Part<UIInput>("Rounds").label.text = _rounds.ToString();
        Part<UIInput>("YardsToPin").label.text = _yardsToPin.ToString();
        Part<UIInput>("FieldWidth").label.text = _fieldWidth.ToString();
        Part<UILabel>("Difficulty").text = "DIFFICULTY: " + _difficulty;
        for (int i = 1; i <= MaxPlayers; i++)
        {
            var row = Part<UILabel>("Player" + i);
            row.text = "PLAYER " + i + ": " + (GetPlayerHandedness(i) ? "LEFT" : "RIGHT") + " HANDED";
            row.gameObject.SetActive(i <= playersPlaying);
        }
    }

    private T Part<T>(string name)
    {
        return _page.transform.FindChild(name).GetComponent<T>();
    }
}
