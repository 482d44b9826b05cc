// Stand-in for JSONObject, the JSON tree that the game's scripts read service replies with.
// The parsing is handed on to System.Text.Json; a text that does not parse gives a NULL object.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject {
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    /// <summary>An array's items, or an object's values in order.</summary>
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public bool b;

    public JSONObject(string str) : this(str, -2, false, false) {}

    public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict) {
        try {
            using (JsonDocument doc = JsonDocument.Parse(str ?? string.Empty)) { fill(doc.RootElement); }
        } catch (JsonException) {
            UnityEngine.Debug.Log("JSONObject: improper JSON formatting");
        }
    }

    JSONObject(JsonElement e) { fill(e); }

    void fill(JsonElement e) {
        switch (e.ValueKind) {
        case JsonValueKind.Object:
            type = Type.OBJECT;
            foreach (JsonProperty p in e.EnumerateObject()) {
                keys.Add(p.Name);
                list.Add(new JSONObject(p.Value));
            }
            break;
        case JsonValueKind.Array:
            type = Type.ARRAY;
            foreach (JsonElement item in e.EnumerateArray()) { list.Add(new JSONObject(item)); }
            break;
        case JsonValueKind.String:
            type = Type.STRING;
            str = e.GetString();
            break;
        case JsonValueKind.Number:
            type = Type.NUMBER;
            n = (float)e.GetDouble();
            break;
        case JsonValueKind.True:
        case JsonValueKind.False:
            type = Type.BOOL;
            b = e.GetBoolean();
            break;
        }
    }

    /// <summary>The named field of an object, or null.</summary>
    public JSONObject GetField(string name) {
        int i = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        return i < 0 ? null : list[i];
    }

    public bool HasField(string name) { return GetField(name) != null; }
}
