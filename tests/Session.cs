using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using norletia.unity.game;
using norletia.unity.leaderboard;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the host example runs it: a fresh engine, persistent folder and server
/// (on a free loopback port, with its own copy of the data), the example's scenes, scene 0 loaded
/// and the game's output captured.
/// </summary>
public sealed class Session : IDisposable {
    public readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    public GameServer server;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Session(bool start = true, int seed = 1, Action<string> before = null) {
        Engine.reset();
        Engine.persistentDataPath = dir;
        Engine.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Console.SetOut(output);
        FB.Logout();
        server = Host.startserver();
        // The game's own static state lives as long as the process; a new run starts it afresh.
        Model.instance.level = Model.Level.ALL;
        Model.instance.levelplayedtime = 0;
        Model.instance.hitghost = Model.instance.hitcannon = false;
        Model.instance.username = string.Empty;
        Model.instance.leaderboard = null;
        typeof(Model).GetField("timemark", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Model.instance, 0L);
        typeof(NewHighScoreView).GetField("username", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
        UnityEngine.Random.seed = seed;
        Scenes.register();
        if (before != null) { before(Path.Combine(dir, "server")); }
        if (start) {
            Engine.load(0);
            Engine.run(3f);
        }
    }

    public string log { get { return output.ToString(); } }

    /// <summary>What the game printed since the mark.</summary>
    public string since(int mark) { return log.Substring(mark); }

    public void cmd(params string[] lines) { foreach (string line in lines) { Host.command(line); } }

    public GameObject find(string name) { return Engine.loaded.FirstOrDefault(o => o.name == name); }
    public T get<T>() where T : Component { return Engine.loaded.SelectMany(o => o.GetComponents<T>()).FirstOrDefault(); }
    public string text(string name) { return find(name).GetComponent<TextMesh>().text; }
    public bool active(string name) { GameObject go = find(name); return go != null && go.activeInHierarchy; }
    public int score { get { return get<Game>().xdata.data.player.score; } }

    /// <summary>From Home into Level1 at a level, with its units and mines placed.</summary>
    public void level1(string level = "LevelEasy") {
        cmd("tap Play", "tap " + level, "wait 3");
    }

    /// <summary>The left ball kicked from its launch pad.</summary>
    public void kick() { cmd("drag CatapultLPad -12 19"); }

    /// <summary>A round that scores and ends, taken as the fifth play: the score entry opens.</summary>
    public void scoreentry() {
        level1();
        kick();
        cmd("hit BallL Player1", "hit BallL Bottom");
        Model.instance.levelplayedtime = 5;
        cmd("tap Next");
    }

    public void Dispose() {
        Engine.reset();
        server.Dispose();
        Console.SetOut(console);
        try { Directory.Delete(dir, true); } catch (IOException) {}
    }
}
