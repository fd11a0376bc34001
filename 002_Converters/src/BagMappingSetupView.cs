using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The bag mapping setup: the clubs in the order picked (the playing order), shots per club, best
/// shots, intended gap, gap tolerance and handedness, filled from the saved setup when there is
/// one. Its start begins the game; during play only the clubs can change, keeping their count and
/// every club whose point is blocked (has shots under way).
/// </summary>
public class BagMappingSetupView : MonoBehaviour
{
    public const string PathToPrefab = "Prefabs/BagMapping/BagMappingSetupView";

    private const int MinClubs = 2;

    [SerializeField] private UIToggle _clubToggle;
    [SerializeField] private UIInput _shotsPerClubInput;
    [SerializeField] private UIInput _bestShotsInput;
    [SerializeField] private UIInput _intendedGapInput;
    [SerializeField] private UIInput _gapToleranceInput;
    [SerializeField] private UIToggle _leftyToggle;
    [SerializeField] private UILabel _messageLabel;
    [SerializeField] private UIEventListener _startButton;

    private readonly List<string> _clubs = new List<string>();
    private readonly Dictionary<string, UIToggle> _clubToggles = new Dictionary<string, UIToggle>();
    private readonly HashSet<int> _blockedPoints = new HashSet<int>();
    private IBagMappingGameType _controller;

    /// <summary>
    /// The view from its prefab under the tracked 2D UI root; throws if the prefab is missing.
    /// </summary>
    public static BagMappingSetupView Create()
    {
        var prefab = Resources.Load<GameObject>(PathToPrefab);
        if (prefab == null)
            throw new Exception("There is no prefab for path: " + PathToPrefab);
        var uiRoot = CManagerTrackedGameObjects.instance.FindGameObject("_UI Root (2D)");
        return NGUITools.AddChild(uiRoot, prefab).GetComponent<BagMappingSetupView>();
    }

    /// <summary>
    /// One toggle a club of the bag, named after the club, made from the inactive template toggle.
    /// </summary>
    void Awake()
    {
        foreach (var club in Club.Names)
        {
            var toggle = NGUITools.AddChild(_clubToggle.transform.parent.gameObject, _clubToggle.gameObject).GetComponent<UIToggle>();
            toggle.name = club;
            toggle.gameObject.SetActive(true);
            _clubToggles[club] = toggle;
            EventDelegate.Add(toggle.onChange, () => OnClubToggled(club));
        }
        EventDelegate.Add(_leftyToggle.onChange, ShowToggles);
        _startButton.onClick = OnStartClick;
    }

    /// <summary>
    /// Fills the view from the saved setup, or with the defaults and the application's handedness.
    /// A setup saved while handedness shared the best shots' key has no handedness of its own.
    /// </summary>
    public void Init(IBagMappingGameType controller)
    {
        _controller = controller;
        var saved = controller.GetSavedSetup();
        if (saved == null)
        {
            SetValues(new string[0], 5, 3, 10f, 2f, ApplicationDataManager.instance.GetPlayerHandednessIsLefty());
            return;
        }
        var isLefty = saved.GetField(BagMappingGameType.IsLeftyKey);
        SetValues(
            saved.GetField(BagMappingGameType.ClubsListKey).list.Select(club => club.str),
            (int)saved.GetField(BagMappingGameType.ShotsPerTargetKey).n,
            (int)saved.GetField(BagMappingGameType.BestShotsSelectedKey).n,
            saved.GetField(BagMappingGameType.IntendedGapKey).f,
            saved.GetField(BagMappingGameType.GapToleranceKey).f,
            isLefty != null && isLefty.b);
    }

    /// <summary>
    /// During play (once the game has data) only the clubs are shown for change.
    /// </summary>
    public void Show()
    {
        bool isPlaying = _controller.GameData != null;
        foreach (var setting in new Component[] { _shotsPerClubInput, _bestShotsInput, _intendedGapInput, _gapToleranceInput, _leftyToggle })
            setting.gameObject.SetActive(!isPlaying);
        _messageLabel.text = string.Empty;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unblocks every point, as the game's shots are gone.
    /// </summary>
    public void Deinit()
    {
        _blockedPoints.Clear();
    }

    public void DestroyView()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// A blocked point's club can't be turned off until the point is unblocked.
    /// </summary>
    public void BlockTarget(int point, bool block)
    {
        if (block)
            _blockedPoints.Add(point);
        else
            _blockedPoints.Remove(point);
    }

    private void SetValues(IEnumerable<string> clubs, int shotsPerClub, int bestShots, float intendedGap, float gapTolerance, bool isLefty)
    {
        foreach (var club in clubs)
            _clubToggles[club].value = true;
        string units = UnitsConverter.CurrentDistanceUnitsShort;
        _intendedGapInput.GetComponent<UILabel>().text = string.Format("INTENDED GAP ({0})", units);
        _gapToleranceInput.GetComponent<UILabel>().text = string.Format("GAP TOLERANCE ({0})", units);
        _shotsPerClubInput.value = shotsPerClub.ToString();
        _bestShotsInput.value = bestShots.ToString();
        _intendedGapInput.value = UnitsConverter.Instance.GetDistance(intendedGap).ToString("0.##", CultureInfo.InvariantCulture);
        _gapToleranceInput.value = UnitsConverter.Instance.GetDistance(gapTolerance).ToString("0.##", CultureInfo.InvariantCulture);
        _leftyToggle.value = isLefty;
        ShowToggles();
    }

    /// <summary>
    /// A club turned on joins the end of the list; one turned off leaves it, unless its point is
    /// blocked, which turns it back on.
    /// </summary>
    private void OnClubToggled(string club)
    {
        int index = _clubs.IndexOf(club);
        bool isOn = _clubToggles[club].value;
        if (isOn && index < 0)
        {
            _clubs.Add(club);
        }
        else if (!isOn && index >= 0)
        {
            if (_blockedPoints.Contains(index))
            {
                _messageLabel.text = club + " HAS SHOTS AND CAN'T BE CHANGED";
                _clubToggles[club].value = true;
                return;
            }
            _clubs.RemoveAt(index);
        }
        ShowToggles();
    }

    /// <summary>
    /// A club's toggle shows its place in the playing order, or an empty box.
    /// </summary>
    private void ShowToggles()
    {
        foreach (var pair in _clubToggles)
        {
            int index = _clubs.IndexOf(pair.Key);
            pair.Value.GetComponent<UILabel>().text = string.Format("[{0}] {1}", index < 0 ? " " : (index + 1).ToString(), pair.Key);
        }
        _leftyToggle.GetComponent<UILabel>().text = string.Format("[{0}] LEFT HANDED", _leftyToggle.value ? "X" : " ");
    }

    /// <summary>
    /// Before play: at least two clubs, at least one shot per club, best shots from 1 to the shots
    /// per club, a positive intended gap and a tolerance of 0 or more (typed in the current units).
    /// During play: as many clubs as the game has.
    /// </summary>
    private void OnStartClick(GameObject go)
    {
        var points = _clubs.Select(club => new BagMappingPointSetup(club)).ToList();
        if (_controller.GameData != null)
        {
            if (points.Count != _controller.PointSetups.Count)
                _messageLabel.text = string.Format("SELECT {0} CLUBS", _controller.PointSetups.Count);
            else
                _controller.SetupUpdated(points);
            return;
        }

        int shotsPerClub, bestShots;
        float intendedGap, gapTolerance;
        if (points.Count < MinClubs)
        {
            _messageLabel.text = string.Format("SELECT AT LEAST {0} CLUBS", MinClubs);
        }
        else if (!int.TryParse(_shotsPerClubInput.value, out shotsPerClub) || shotsPerClub < 1
            || !int.TryParse(_bestShotsInput.value, out bestShots) || bestShots < 1 || bestShots > shotsPerClub)
        {
            _messageLabel.text = "SHOTS PER CLUB: 1 OR MORE; BEST SHOTS: 1 TO SHOTS PER CLUB";
        }
        else if (!TryReadYards(_intendedGapInput, out intendedGap) || !(intendedGap > 0f)
            || !TryReadYards(_gapToleranceInput, out gapTolerance) || !(gapTolerance >= 0f))
        {
            _messageLabel.text = "INTENDED GAP: ABOVE 0; GAP TOLERANCE: 0 OR MORE";
        }
        else
        {
            _controller.SetupCompleted(shotsPerClub, bestShots, intendedGap, gapTolerance, _leftyToggle.value, points);
        }
    }

    /// <summary>A distance typed in the current units, in yards.</summary>
    private static bool TryReadYards(UIInput input, out float yards)
    {
        bool isNumber = float.TryParse(input.value, NumberStyles.Float, CultureInfo.InvariantCulture, out yards);
        yards /= UnitsConverter.Instance.GetDistance(1f);
        return isNumber;
    }
}
