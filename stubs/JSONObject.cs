// Stand-in for the JSONObject library for Unity (not the library): a JSON value that keeps its
// fields in order as parallel key and value lists, duplicates included, as the library does.
// Newtonsoft.Json reads and quotes the text.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public double n;
    public bool b;

    public JSONObject() { }

    public static JSONObject Create() { return new JSONObject(); }

    public static JSONObject arr { get { return new JSONObject { type = Type.ARRAY }; } }

    /// <summary>Parses JSON text; the depth and strictness arguments are accepted as the library takes them.</summary>
    public static JSONObject Create(string text, int maxDepth, bool storeExcessLevels, bool strict)
    {
        // This stub never uses maxDepth, storeExcessLevels or strict, and always parses the whole
        // text; the library stops descending at maxDepth and, when storeExcessLevels is set, keeps
        // the deeper levels as unparsed text.
        using (var reader = new JsonTextReader(new StringReader(text)))
        {
            reader.Read();
            return Read(reader);
        }
    }

    static JSONObject Read(JsonTextReader reader)
    {
        var value = new JSONObject();
        switch (reader.TokenType)
        {
            case JsonToken.StartObject:
                value.type = Type.OBJECT;
                while (reader.Read() && reader.TokenType != JsonToken.EndObject)
                {
                    value.keys.Add((string)reader.Value);
                    reader.Read();
                    value.list.Add(Read(reader));
                }
                break;
            case JsonToken.StartArray:
                value.type = Type.ARRAY;
                while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                    value.list.Add(Read(reader));
                break;
            case JsonToken.String:
                value.type = Type.STRING;
                value.str = (string)reader.Value;
                break;
            case JsonToken.Integer:
            case JsonToken.Float:
                value.type = Type.NUMBER;
                value.n = System.Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
                break;
            case JsonToken.Boolean:
                value.type = Type.BOOL;
                value.b = (bool)reader.Value;
                break;
        }
        return value;
    }

    public int Count { get { return list.Count; } }
    public long i { get { return (long)n; } }
    public float f { get { return (float)n; } }
    public bool IsArray { get { return type == Type.ARRAY; } }

    public bool HasField(string name) { return keys.Contains(name); }

    /// <summary>The first field with this name; null when there is none.</summary>
    public JSONObject GetField(string name)
    {
        int index = keys.IndexOf(name);
        return index < 0 ? null : list[index];
    }

    public void Add(string value) { Add(new JSONObject { type = Type.STRING, str = value }); }

    public void Add(JSONObject value)
    {
        if (type == Type.NULL)
            type = Type.ARRAY;
        list.Add(value);
    }

    public void AddField(string name, string value) { AddField(name, new JSONObject { type = Type.STRING, str = value }); }
    public void AddField(string name, int value) { AddField(name, new JSONObject { type = Type.NUMBER, n = value }); }
    public void AddField(string name, float value) { AddField(name, new JSONObject { type = Type.NUMBER, n = value }); }
    public void AddField(string name, bool value) { AddField(name, new JSONObject { type = Type.BOOL, b = value }); }

    public void AddField(string name, JSONObject value)
    {
        if (type == Type.NULL)
            type = Type.OBJECT;
        keys.Add(name);
        list.Add(value);
    }

    public override string ToString()
    {
        switch (type)
        {
            case Type.OBJECT:
                return "{" + string.Join(",", keys.Select((k, index) => JsonConvert.ToString(k) + ":" + list[index])) + "}";
            case Type.ARRAY:
                return "[" + string.Join(",", list) + "]";
            case Type.STRING:
                return JsonConvert.ToString(str);
            case Type.NUMBER:
                return n.ToString("R", CultureInfo.InvariantCulture);
            case Type.BOOL:
                return b ? "true" : "false";
            default:
                return "null";
        }
    }
}
