// Stand-in for the game's web server, which can't be had: a small console program on HttpListener,
// bound to 127.0.0.1, that answers the requests the game makes (status, storage items and
// downloads, leaderboards, other games) from files in a data folder. Placed scores are stored in
// that folder's leaders.json; status.json holds the whole status reply.
// Start: dotnet run --project stubs/server -- [PORT] [DATAFOLDER]  (or SERVER_PORT, SERVER_DATA;
// defaults 8765 and the data folder beside the program).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public sealed class GameServer : IDisposable {
    readonly HttpListener listener = new HttpListener();
    readonly string data;
    readonly object gate = new object();

    public readonly int port;

    public GameServer(int port, string data) {
        this.port = port;
        this.data = data;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(serve) { IsBackground = true }.Start();
    }

    public static void Main(string[] args) {
        int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SERVER_PORT") ?? "8765");
        string data = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("SERVER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data");
        using (new GameServer(port, data)) {
            Console.WriteLine("server on 127.0.0.1:" + port + ", data " + data);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public void Dispose() { listener.Close(); }

    void serve() {
        while (listener.IsListening) {
            HttpListenerContext context;
            try {
                context = listener.GetContext();
            } catch (Exception) {
                return;
            }
            int status = 200;
            byte[] body;
            string type = "application/json";
            try {
                lock (gate) { body = answer(context.Request, ref status, ref type); }
            } catch (Exception x) {
                status = 500;
                body = error(500, x.Message);
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    static byte[] json(JsonNode node) { return Encoding.UTF8.GetBytes(node.ToJsonString()); }
    static byte[] error(int code, string message) { return json(new JsonObject { ["errorcode"] = code, ["errormessage"] = message }); }

    byte[] answer(HttpListenerRequest request, ref int status, ref string type) {
        string path = request.Url.AbsolutePath;
        var query = request.QueryString;
        if (path == "/status") {
            return json(read("status.json"));
        }
        if (path == "/storage/v1/items") {
            JsonArray items = new JsonArray(read("items.json").AsArray()
                .Where(i => (string)i["owner"] == query["owner"] && (string)i["type"] == query["type"])
                .Select(i => (JsonNode)new JsonObject { ["id"] = (int)i["id"], ["version"] = (int)i["version"],
                    ["productid"] = (string)i["productid"], ["objectid"] = (string)i["objectid"] }).ToArray());
            JsonArray page = slice(items, query["selection"]);
            return json(new JsonObject { ["errorcode"] = 0, ["items"] = new JsonObject {
                ["totalitems"] = items.Count, ["numitems"] = page.Count, ["items"] = page } });
        }
        if (path.StartsWith("/storage/v1/download/") || path.StartsWith("/icons/")) {
            string file = Path.Combine(data, path.StartsWith("/icons/") ? "icons" : "storage",
                Uri.UnescapeDataString(path.Substring(path.StartsWith("/icons/") ? "/icons/".Length : "/storage/v1/download/".Length)));
            if (path.Contains("..") || !File.Exists(file)) {
                status = 404;
                return error(404, "no such object");
            }
            type = path.StartsWith("/icons/") ? "image/png" : "application/octet-stream";
            return File.ReadAllBytes(file);
        }
        if (path == "/leaderboard/v1/leaders" || path == "/leaderboard/v1/recent" || path == "/leaderboard/v1/place") {
            return json(leaders(path.Substring("/leaderboard/v1/".Length), query));
        }
        if (path == "/games/v1/games") {
            JsonArray games = new JsonArray(read("games.json").AsArray().Select(g => {
                JsonObject game = g.DeepClone().AsObject();
                game["iconurl"] = "http://" + request.Url.Authority + "/icons/" + (string)game["icon"];
                game.Remove("icon");
                return (JsonNode)game;
            }).ToArray());
            JsonArray page = slice(games, query["selection"]);
            return json(new JsonObject { ["games"] = new JsonObject {
                ["totalgames"] = games.Count, ["numgames"] = page.Count, ["games"] = page } });
        }
        status = 404;
        return error(404, "no such request " + path);
    }

    /// <summary>"FROM,COUNT" picks COUNT items from index FROM; no selection gives them all.</summary>
    static JsonArray slice(JsonArray all, string selection) {
        IEnumerable<JsonNode> items = all;
        if (!string.IsNullOrEmpty(selection)) {
            string[] fc = selection.Split(',');
            items = items.Skip(int.Parse(fc[0])).Take(int.Parse(fc[1]));
        }
        return new JsonArray(items.Select(i => i.DeepClone()).ToArray());
    }

    JsonObject leaders(string api, System.Collections.Specialized.NameValueCollection query) {
        string board = query["leaderboard"];
        int level = int.Parse(query["level"] ?? "0");
        int max = int.Parse(query["max"] ?? "100");
        JsonArray scores = File.Exists(Path.Combine(data, "leaders.json")) ? read("leaders.json").AsArray() : new JsonArray();
        DateTime now = DateTime.UtcNow;
        if (api == "place") {
            scores.Add(new JsonObject { ["leaderboard"] = board, ["level"] = level, ["name"] = query["name"],
                ["highscore"] = int.Parse(query["highscore"]), ["timestamp"] = now.ToString("o") });
            File.WriteAllText(Path.Combine(data, "leaders.json"), scores.ToJsonString());
        }
        DateTime since = api == "recent" ? now.AddDays(-double.Parse(query["days"] ?? "1", CultureInfo.InvariantCulture)) : DateTime.MinValue;
        List<JsonNode> matching = scores
            .Where(s => (string)s["leaderboard"] == board && (int)s["level"] == level
                && DateTime.Parse((string)s["timestamp"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) >= since)
            .OrderByDescending(s => (int)s["highscore"]).ToList();
        JsonArray list = new JsonArray(matching.Take(max).Select((s, i) => (JsonNode)new JsonObject { ["rank"] = i + 1, ["level"] = level,
            ["name"] = (string)s["name"], ["highscore"] = (int)s["highscore"], ["timestamp"] = (string)s["timestamp"] }).ToArray());
        return new JsonObject { ["leaders"] = new JsonObject { ["totalleaders"] = matching.Count, ["numleaders"] = list.Count, ["leaders"] = list } };
    }

    JsonNode read(string file) { return JsonNode.Parse(File.ReadAllText(Path.Combine(data, file))); }
}
