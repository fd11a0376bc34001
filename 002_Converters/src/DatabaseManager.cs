using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Data;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The program's records, by type and id, kept in Database.json in the data folder.
/// </summary>
public static class DatabaseManager
{
    private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, Formatting = Formatting.Indented };

    private static Dictionary<string, SortedDictionary<int, DataEntry>> _tables;
    private static readonly Dictionary<string, int> _lastIds = new Dictionary<string, int>();
    private static string _file;

    private static SortedDictionary<int, DataEntry> Table<T>()
    {
        string file = Path.Combine(Application.persistentDataPath, "Database.json");
        if (file != _file)
        {
            _file = file;
            _lastIds.Clear();
            _tables = File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, SortedDictionary<int, DataEntry>>>(File.ReadAllText(file), Settings)
                : new Dictionary<string, SortedDictionary<int, DataEntry>>();
        }
        string name = typeof(T).Name;
        if (!_tables.ContainsKey(name))
            _tables[name] = new SortedDictionary<int, DataEntry>();
        return _tables[name];
    }

    /// <summary>
    /// Stores the record under its id, replacing the one stored before; it is then no longer dirty.
    /// </summary>
    public static void InsertOrUpdate<T>(T entry) where T : DataEntry
    {
        entry.IsDirty = false;
        Table<T>()[entry.Id] = entry;
        Save();
    }

    public static T Get<T>(int id) where T : DataEntry
    {
        DataEntry entry;
        return Table<T>().TryGetValue(id, out entry) ? (T)entry : null;
    }

    /// <summary>The stored records of the type, by id.</summary>
    public static List<T> GetAll<T>() where T : DataEntry
    {
        return Table<T>().Values.Cast<T>().ToList();
    }

    public static void Delete<T>(int id) where T : DataEntry
    {
        if (Table<T>().Remove(id))
            Save();
    }

    /// <summary>
    /// An id that no record of the type had in this run: a deleted record's id is not given again.
    /// </summary>
    public static int NextId<T>() where T : DataEntry
    {
        var table = Table<T>();
        int lastId;
        _lastIds.TryGetValue(typeof(T).Name, out lastId);
        lastId = Math.Max(lastId, table.Count == 0 ? 0 : table.Keys.Last()) + 1;
        _lastIds[typeof(T).Name] = lastId;
        return lastId;
    }

    private static void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_file));
        File.WriteAllText(_file, JsonConvert.SerializeObject(_tables, Settings));
    }
}
