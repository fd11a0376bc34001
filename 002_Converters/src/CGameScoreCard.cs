using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// The challenge's scores: each player's track sheet (a score a round, negative while unplayed)
/// and the leaderboard of every shot, best first. Lower is better for INCHES (closest to pin),
/// higher for YARDS and POINTS. Places and ranks count from 1, rounds and turns from 0.
/// </summary>
public class CGameScoreCard
{
    public enum POINTS_TYPE
    {
        INCHES,
        YARDS,
        POINTS
    }

    private const string InvalidEntry = "InvalidEntry";
    private const float Unplayed = -1f;

    private static CGameScoreCard _instance;

    private readonly List<CPlayer> _players = new List<CPlayer>();
    private readonly Dictionary<string, List<float>> _trackSheets = new Dictionary<string, List<float>>();
    private readonly List<Tuple<string, float, DateTime>> _shots = new List<Tuple<string, float, DateTime>>();

    /// <summary>
    /// The score card of the game being played; a new one after Destroy.
    /// </summary>
    public static CGameScoreCard instance
    {
        get { return _instance ?? (_instance = new CGameScoreCard()); }
    }

    public POINTS_TYPE PointsType { get; private set; }

    /// <summary>
    /// A score in the units of its type: an INCHES score is yards to the pin, shown in feet and
    /// inches (metres in metric units); a YARDS score is already in the current units.
    /// </summary>
    public static string GetFormattedScoreWithUnits(float score, POINTS_TYPE pointsType)
    {
        switch (pointsType)
        {
            case POINTS_TYPE.INCHES:
                if (UnitsConverter.Instance.IsMetric)
                    return UnitsConverter.Instance.GetDistance(score).ToString("0.00", CultureInfo.InvariantCulture) + " M";
                int inches = (int)(score * 36f);
                return string.Format("{0} FT {1} IN", inches / 12, inches % 12);
            case POINTS_TYPE.YARDS:
                return score.ToString(CultureInfo.InvariantCulture) + " " + UnitsConverter.CurrentDistanceUnitsShort;
            default:
                return score.ToString(CultureInfo.InvariantCulture) + " PTS";
        }
    }

    public void SetUp(uint rounds, List<CPlayer> players, POINTS_TYPE pointsType, float yardsToPin)
    {
        PointsType = pointsType;
        _players.Clear();
        _players.AddRange(players);
        _trackSheets.Clear();
        foreach (var player in players)
            _trackSheets[player.playerName] = Enumerable.Repeat(Unplayed, (int)rounds).ToList();
        _shots.Clear();
    }

    /// <summary>
    /// The score of the player whose turn it is (0-based) in the round (0-based).
    /// </summary>
    public void AddTrackSheetScore(uint round, uint turn, float score)
    {
        string name = _players[(int)turn].playerName;
        _trackSheets[name][(int)round] = score;
        _shots.Add(Tuple.Create(name, score, DateTime.Now));
    }

    public IList<float> GetTrackSheetScores(string playerName)
    {
        return _trackSheets[playerName];
    }

    public string GetPlayerNameAtLeaderboardPlace(uint place)
    {
        var shot = ShotAtPlace(place);
        return shot == null ? string.Empty : shot.Item1;
    }

    /// <summary>
    /// The score at the place; negative where the place is empty.
    /// </summary>
    public float GetPlayerScoreAtLeaderboardPlace(uint place)
    {
        var shot = ShotAtPlace(place);
        return shot == null ? Unplayed : shot.Item2;
    }

    /// <summary>
    /// When the shot at the place was hit; "InvalidEntry" where the place is empty.
    /// </summary>
    public string GetDateAtLeaderboardPlace(uint place)
    {
        var shot = ShotAtPlace(place);
        return shot == null ? InvalidEntry : shot.Item3.ToString("dd MMM HH:mm:ss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The players ranked by their best shot; those without a shot come last, in turn order.
    /// </summary>
    public string GetPlayerNameByWinningRank(uint rank)
    {
        var ranked = _players.Select(p => p.playerName).OrderBy(name => !_shots.Any(s => s.Item1 == name))
            .ThenBy(name => _shots.Where(s => s.Item1 == name).Select(s => Key(s.Item2)).DefaultIfEmpty().Min()).ToList();
        return rank >= 1 && rank <= ranked.Count ? ranked[(int)rank - 1] : string.Empty;
    }

    /// <summary>
    /// The player's highest score; 0 before the player's first shot.
    /// </summary>
    public float GetHighestScoreByPlayer(string playerName)
    {
        return Math.Max(0f, _trackSheets[playerName].Max());
    }

    /// <summary>
    /// Empties the leaderboard and the track sheets for the same players to play again.
    /// </summary>
    public void ResetLeaderboard()
    {
        _shots.Clear();
        foreach (var sheet in _trackSheets.Values)
        {
            for (int i = 0; i < sheet.Count; i++)
                sheet[i] = Unplayed;
        }
    }

    public void Destroy()
    {
        if (_instance == this)
            _instance = null;
    }

    private Tuple<string, float, DateTime> ShotAtPlace(uint place)
    {
        var ranked = _shots.OrderBy(s => Key(s.Item2)).ToList();
        return place >= 1 && place <= ranked.Count ? ranked[(int)place - 1] : null;
    }

    /// <summary>
    /// Sorts best first: the score itself where lower is better, else its negative.
    /// </summary>
    private float Key(float score)
    {
        return PointsType == POINTS_TYPE.INCHES ? score : -score;
    }
}
