using System.Linq;
using Converters;
using Data;

/// <summary>
/// The signed-in player's session: the open activity, its open sub-activity, and the shots that
/// join them as the flights arrive.
/// </summary>
public class SessionAndActivityManager
{
    private static SessionAndActivityManager _instance;

    private Activity _activity;
    private Activity _subActivity;

    public static SessionAndActivityManager Instance
    {
        get { return _instance ?? (_instance = new SessionAndActivityManager()); }
    }

    public Activity StartActivity()
    {
        CloseActivity();
        _activity = new Activity { Id = DatabaseManager.NextId<Activity>() };
        DatabaseManager.InsertOrUpdate(_activity);
        return _activity;
    }

    /// <summary>
    /// Closes the open sub-activity, saving it, and the activity; the game saves the activity's own
    /// changes as it makes them.
    /// </summary>
    public void CloseActivity()
    {
        CloseSubActivity();
        _activity = null;
    }

    /// <summary>
    /// A new sub-activity of the open activity; null when none is open.
    /// </summary>
    public Activity CreateSubActivity()
    {
        if (_activity == null)
            return null;
        CloseSubActivity();
        _subActivity = new Activity { Id = DatabaseManager.NextId<Activity>(), ParentId = _activity.Id };
        DatabaseManager.InsertOrUpdate(_subActivity);
        return _subActivity;
    }

    public void CloseSubActivity()
    {
        if (_subActivity != null)
            DatabaseManager.InsertOrUpdate(_subActivity);
        _subActivity = null;
    }

    /// <summary>
    /// Deletes what the open activity recorded: its shots, its sub-activities and its own record.
    /// The sub-activity is closed; the activity stays open, so a game played again reuses it.
    /// </summary>
    public void CloseAndDeleteCurrentActivities()
    {
        _subActivity = null;
        if (_activity == null)
            return;
        var ids = ActivityIds();
        foreach (var shot in DatabaseManager.GetAll<Shot>().Where(s => ids.Contains(s.ActivityId)))
            DatabaseManager.Delete<Shot>(shot.Id);
        foreach (int id in ids)
            DatabaseManager.Delete<Activity>(id);
    }

    /// <summary>
    /// Turns a flight that arrives while an activity is open into a shot of it, or of its open
    /// sub-activity.
    /// </summary>
    public void AddShot(TFlightData flight)
    {
        if (_activity == null)
            return;
        Shot shot = new ShotFlightDataConverter().Convert(flight);
        shot.ActivityId = (_subActivity ?? _activity).Id;
        DatabaseManager.InsertOrUpdate(shot);
    }

    /// <summary>
    /// The latest shot of the open activity and its sub-activities; null when there is none.
    /// </summary>
    public Shot GetLastShotFromCurrentActivity()
    {
        if (_activity == null)
            return null;
        var ids = ActivityIds();
        return DatabaseManager.GetAll<Shot>().LastOrDefault(s => ids.Contains(s.ActivityId));
    }

    private int[] ActivityIds()
    {
        return DatabaseManager.GetAll<Activity>()
            .Where(a => a.Id == _activity.Id || a.ParentId == _activity.Id)
            .Select(a => a.Id)
            .Concat(new[] { _activity.Id })
            .Distinct()
            .ToArray();
    }
}
