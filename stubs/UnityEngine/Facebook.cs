// Stand-in for the Facebook SDK for Unity (FB, FBResult, Facebook.HttpMethod, Facebook.MiniJSON.Json).
// There is no Facebook here. FB logs in a local user whose name and friends come from a JSON file
// (FACEBOOK_USER_FILE, else facebook-user.json beside this library), answers the Graph queries that
// the game makes from it, and gives each post a new id. Each call prints a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult {
    public string Text { get; private set; }
    public string Error { get; private set; }
    internal FBResult(string text, string error) {
        Text = text;
        Error = error;
    }
}

public static class FB {
    static int posts;

    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; }

    static JsonObject user() {
        string path = Environment.GetEnvironmentVariable("FACEBOOK_USER_FILE");
        if (string.IsNullOrEmpty(path)) { path = Path.Combine(AppContext.BaseDirectory, "facebook-user.json"); }
        return JsonNode.Parse(File.ReadAllText(path)).AsObject();
    }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse) {
        Debug.Log("<FB> init");
        if (onInitComplete != null) { onInitComplete(); }
    }

    /// <summary>A user without an id stands for a player who cancels the login.</summary>
    public static void Login(string scope, FacebookDelegate callback) {
        UserId = (string)user()["id"];
        IsLoggedIn = UserId != null;
        Debug.Log(IsLoggedIn ? "<FB> login " + UserId + " (" + scope + ")" : "<FB> login cancelled");
        if (callback != null) { callback(IsLoggedIn ? new FBResult("{\"user_id\":\"" + UserId + "\"}", null) : new FBResult(null, "cancelled")); }
    }

    public static void Logout() {
        IsLoggedIn = false;
        UserId = null;
        Debug.Log("<FB> logout");
    }

    /// <summary>
    /// "/me?fields=name,friends..." and "/me?fields=name,invitable_friends..." give the user's name
    /// and that list under "data"; "me/feed" and "me/photos" (POST) give a new post id.
    /// </summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, WWWForm formData = null) {
        Debug.Log("<FB> " + method + " " + query);
        FBResult result;
        if (!IsLoggedIn) {
            result = new FBResult(null, "An active access token must be used to query information about the current user.");
        } else if (method == Facebook.HttpMethod.POST && (query == "me/feed" || query == "me/photos")) {
            result = new FBResult(post(formData != null && formData.fields.ContainsKey("message") ? formData.fields["message"] : "(photo)"), null);
        } else if (method == Facebook.HttpMethod.GET && query.StartsWith("/me?fields=name,")) {
            string list = query.Substring("/me?fields=name,".Length).Split('.')[0];
            JsonObject me = user();
            JsonObject reply = new JsonObject { ["id"] = (string)me["id"], ["name"] = (string)me["name"] };
            if (me[list] != null) { reply[list] = new JsonObject { ["data"] = me[list].DeepClone() }; }
            result = new FBResult(reply.ToJsonString(), null);
        } else {
            result = new FBResult(null, "Unsupported request: " + method + " " + query);
        }
        if (callback != null) { callback(result); }
    }

    public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
            string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties,
            FacebookDelegate callback) {
        FBResult result = IsLoggedIn
            ? new FBResult(post((string.IsNullOrEmpty(toId) ? string.Empty : "to " + toId + ": ") + linkName + " " + link), null)
            : new FBResult(null, "User is not logged in.");
        if (callback != null) { callback(result); }
    }

    static string post(string what) {
        string id = UserId + "_" + (++posts);
        Debug.Log("<FB> post " + id + " " + what);
        return "{\"id\":\"" + id + "\"}";
    }
}

namespace Facebook {
    public enum HttpMethod { GET, POST, DELETE }
}

namespace Facebook.MiniJSON {
    /// <summary>JSON text to Dictionary&lt;string,object&gt;, List&lt;object&gt;, string, long or double, bool and null; null when it does not parse.</summary>
    public static class Json {
        public static object Deserialize(string json) {
            try {
                using (JsonDocument doc = JsonDocument.Parse(json)) { return value(doc.RootElement); }
            } catch (Exception) {
                return null;
            }
        }

        static object value(JsonElement e) {
            switch (e.ValueKind) {
            case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => value(p.Value));
            case JsonValueKind.Array: return e.EnumerateArray().Select(value).ToList();
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number:
                long l;
                return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
            }
        }
    }
}
