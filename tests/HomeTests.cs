/*
 * Covers the Home scene's start-up path: where the start scene sends the game, and the status,
 * units and mines requests made while the busy overlay shows. It also covers the fall-through to
 * play when status fails or reports an error. Other tests check Home's buttons, back key, gravity
 * and level picker. The server setting and network reachability decide between a live host and the
 * shipped streaming assets. Tests that set static fields on Scenes restore them in finally, so
 * later tests see the STAGE server and quiet logging again.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using norletia.unity.x;
using norletia.unity.game;

public class HomeTests {
    [Fact]
    public void StartGoesHomeOrWhereJumpDatSays() {
        using (Session s = new Session()) {
            Assert.Equal("Home", Application.loadedLevelName);
            Assert.True(DBG.debug);
            Assert.DoesNotContain("persistentDataPath:", s.log);
        }
        using (Session s = new Session(start: false)) {
            File.WriteAllText(Path.Combine(s.dir, "jump.dat"), "gotoLevel=3");
            Scenes.verbose = true;
            try {
                Engine.load(0);
                Engine.run(1f);
            } finally {
                Scenes.verbose = false;
            }
            Assert.Equal("NetworkError", Application.loadedLevelName);
            Assert.Contains("persistentDataPath: " + s.dir, s.log);
        }
    }

    [Fact]
    public void HomeFetchesStatusUnitsAndMinesThenPlays() {
        using (Session s = new Session(start: false)) {
            Engine.load(0);
            // At 0.5 s the requests are still pending and the overlay is up. After 3 s more,
            // status, units and mines have been fetched, with 2 units and 3 mines cached, and the
            // march loop is playing.
            Engine.run(0.5f);
            Assert.True(s.active("BusyOverlay"));
            Engine.run(3f);
            Assert.Contains("/status", s.log);
            Assert.Contains("type=unit", s.log);
            Assert.Contains("type=mine", s.log);
            Assert.Equal(2, UnitsManager.instance.numcachedunits);
            Assert.Equal(3, MinesManager.instance.numcachedmines);
            Assert.True(s.active("HomePlay(Clone)"));
            Assert.False(s.active("BusyOverlay"));
            Assert.Contains("<SOUND> March on SFX (loop)", s.log);

            // Within a day the game is fresh, so coming back Home fetches nothing.
            s.cmd("tap NetworkError", "tap Prev", "wait 2");
            // Only the log after the latest Home load is searched, so the first visit's /status
            // line cannot decide the check.
            int mark = s.log.LastIndexOf("<LEVEL 1 Home>");
            Assert.DoesNotContain("/status", s.since(mark));
            Assert.True(s.active("HomePlay(Clone)"));
            HomePlay playing = s.get<HomePlay>();
            playing.invoke(Play.State.playPlay, false); // asked to stay
            // After half a second the HomePlay object must still be loaded instead of the scene
            // moving on.
            Engine.run(0.5f);
            Assert.Contains(playing.gameObject, Engine.loaded);
        }
    }

    [Fact]
    public void AStatusErrorcodeSkipsToPlay() {
        // The before callback writes status.json before start, so status returns errorcode 503. No
        // unit request follows, and play is still reached with the overlay gone.
        using (Session s = new Session(before: data => File.WriteAllText(Path.Combine(data, "status.json"),
                "{\"errorcode\":503,\"errormessage\":\"maintenance\"}"))) {
            Assert.Contains("/status", s.log);
            Assert.DoesNotContain("type=unit", s.log);
            Assert.True(s.active("HomePlay(Clone)"));
            Assert.False(s.active("BusyOverlay"));
        }
    }

    [Fact]
    public void AFailedStatusRequestSkipsToPlay() {
        using (Session s = new Session(start: false)) {
            // Disposing the local server before loading makes the status request fail. Home must
            // still reach play, with nothing cached.
            s.server.Dispose();
            Engine.load(0);
            Engine.run(3f);
            Assert.True(s.active("HomePlay(Clone)"));
            Assert.Equal(0, UnitsManager.instance.numcachedunits);
        }
    }

    [Fact]
    public void HomeButtonsAndBackKey() {
        using (Session s = new Session()) {
            Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
            Assert.True(s.active("SessionMPortal"));
            s.cmd("tap SessionMPortal");
            Assert.Contains("<SESSIONM> portal opened", s.log);
            s.cmd("tap MoreFromNorletia");
            Assert.Equal("MFJ", Application.loadedLevelName);
            s.cmd("tap GoHome", "tap NetworkError");
            Assert.Equal("NetworkError", Application.loadedLevelName);
            // From NetworkError, Prev then Escape ends with the engine quitting and the goodbye
            // logged.
            s.cmd("tap Prev", "key Escape");
            Assert.True(Engine.quit);
            Assert.Contains("<GOODBYE>", s.log);
        }
        using (Session s = new Session()) {
            s.cmd("tap Quit");
            Assert.True(Engine.quit);
        }
    }

    [Fact]
    public void HomeSwapsGravityWhileEnabled() {
        using (Session s = new Session()) {
            s.get<Home>().gravity = new Vector3(0, -3, 0);
            // Disabling Home puts back default gravity, and enabling it applies its own gravity
            // field again.
            s.get<Home>().enabled = false;
            Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
            s.get<Home>().enabled = true;
            Assert.Equal(new Vector3(0, -3, 0), Physics.gravity);
        }
    }

    [Fact]
    public void LevelChoiceSetsTheLevelAndLoadsLevel1() {
        using (Session s = new Session()) {
            s.cmd("tap Play");
            Assert.True(s.active("LevelsUI"));
            s.cmd("tap DialogClose");
            Assert.False(s.active("LevelsUI"));
            // Picking a level sets Model.level, sends the start analytics event and loads Level1
            // with both managers told to cache.
            s.cmd("tap Play", "tap LevelMedium");
            Assert.Equal(Model.Level.MEDIUM, Model.instance.level);
            Assert.Contains("<ANALYTICS> event MEDIUM / Start /  = 0", s.log);
            Assert.Equal("Level1", Application.loadedLevelName);
            Assert.True(UnitsManager.instance.cacheunits);
            Assert.True(MinesManager.instance.cachemines);
        }
    }

    [Theory]
    [InlineData(Configuration.ServerType.LIVE, "http://data.example/status")]
    [InlineData(Configuration.ServerType.STAGE, "http://data-stage.example/status")]
    public void TheServerSettingPicksTheHost(Configuration.ServerType server, string url) {
        Scenes.server = server;
        try {
            using (Session s = new Session()) {
                Assert.Contains(url, s.log);
                Assert.Equal(2, UnitsManager.instance.numcachedunits);
            }
        } finally {
            // Scenes.server is static, so resetting it to STAGE keeps the next test on the default
            // host.
            Scenes.server = Configuration.ServerType.STAGE;
        }
    }

    [Theory]
    [InlineData(Configuration.ServerType.OFFLINE, NetworkReachability.ReachableViaLocalAreaNetwork, "data.example")]
    [InlineData(Configuration.ServerType.STAGE, NetworkReachability.NotReachable, "data-stage.example")]
    public void OfflineReadsTheShippedStreamingAssets(Configuration.ServerType server, NetworkReachability network, string host) {
        Scenes.server = server;
        try {
            using (Session s = new Session(start: false)) {
                s.server.Dispose();
                // Each case reaches offline mode a different way: an OFFLINE server with a
                // network, or STAGE with no network. Either way, status is read from
                // streamingAssetsPath under that server's host, then units and, once in Level1,
                // mines.
                Engine.internetReachability = network;
                Engine.load(0);
                Engine.run(3f);
                Assert.Contains("<OFFLINE>", s.log);
                Assert.Contains(Engine.streamingAssetsPath + "/" + host + "/status", s.log);
                Assert.Contains("Status<running>", s.log);
                Assert.Contains("Units<2,2>", s.log);
                s.level1();
                Assert.Contains("Mines<3,3>", s.log);
                Assert.Equal(new[] { "Cone(Clone)", "Flag(Clone)" }, s.find("Units").transform.Cast<Transform>().Select(t => t.name).OrderBy(n => n));
            }
        } finally {
            Scenes.server = Configuration.ServerType.STAGE;
        }
    }
}
