/*
 * Checks the small utilities the game relies on: text and URL encoding, Base64, typed reads from
 * JSONObject fields, shuffling, platform path naming and unit and mine reply parsing. It also
 * covers delayed event delivery and the saved data file. The last two start a Session without its
 * default start and load scene 3 directly, so they work in a real scene against the session's data
 * directory.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using norletia.unity.x;
using norletia.unity.game;

public class HelperTests {
    [Fact]
    public void UtilHelpersEncodeAndReadFields() {
        // Both CRLF and a bare LF become one <br> each, so "a\r\nb\nc" gives two breaks, not
        // three.
        Assert.Equal("a<br>b<br>c", Util.safeHTML("a\r\nb\nc"));
        Assert.Null(Util.safeHTML(null));
        Assert.Equal("a%20b%20c", Util.safeURL("a b c"));
        Assert.Equal("aGk=", Util.encode64("hi"));
        // The non-ASCII round trip checks that encode and decode agree on character encoding
        // beyond plain ASCII.
        Assert.Equal("héllo", Util.decode64(Util.encode64("héllo")));
        Assert.Null(Util.decode64(null));
        Assert.Throws<System.FormatException>(() => Util.decode64("not base64!"));
        Assert.Equal("norletia.unity.x.Configuration.ServerType", Util.classname(typeof(Configuration.ServerType)));

        JSONObject j = new JSONObject("{\"n\":3.9,\"b\":true,\"s\":\"x\",\"l\":16777217}");
        // 3.9 read as an int gives 3: the fraction is dropped, not rounded.
        Assert.Equal(3, Util.getFieldInt(j, "n", 0));
        Assert.Equal(7, Util.getFieldInt(j, "missing", 7));
        Assert.True(Util.getFieldBool(j, "b", false));
        Assert.Equal("x", Util.getFieldString(j, "s", null));
        Assert.Equal(3.9f, Util.getFieldFloat(j, "n", 0f));
        // 16777217 is 2^24 + 1, the first integer a 32-bit float cannot hold. Reading back
        // 16777216 shows the value is rounded as a float on the way.
        Assert.Equal(16777216L, Util.getFieldLong(j, "l", 0));
        Assert.Throws<System.ArgumentException>(() => Util.getFieldInt(null, "n", 0));
    }

    [Fact]
    public void ShuffleKeepsTheItems() {
        // The fixed seed makes the shuffle repeatable, so the not-equal check below cannot pass or
        // fail by chance.
        UnityEngine.Random.seed = 3;
        List<int> list = Enumerable.Range(0, 20).ToList();
        list.shuffle();
        int[] array = Enumerable.Range(0, 20).ToArray();
        array.shuffle();
        Assert.NotEqual(Enumerable.Range(0, 20), list);
        Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(i => i));
        Assert.Equal(Enumerable.Range(0, 20), array.OrderBy(i => i));
    }

    [Fact]
    public void CanonicalNamesThePlatformItRunsOn() {
        RuntimePlatform was = Engine.platform;
        // Engine.platform is static, so the finally restores it for later tests even when an
        // assertion fails.
        try {
            Engine.platform = RuntimePlatform.Android;
            Assert.Equal("android/a.json", Service.canonical("[platform]/a.json"));
            Engine.platform = RuntimePlatform.LinuxPlayer;
            Assert.Equal("standalone/a.json", Service.canonical("[platform]/a.json"));
        } finally {
            Engine.platform = was;
        }
    }

    [Fact]
    public void UnitsAndMinesRepliesParse() {
        JSONObject units = new JSONObject("{\"errorcode\":0,\"server\":\"s1\",\"items\":{\"totalitems\":60,\"numitems\":2,\"items\":[" +
            "{\"id\":1,\"version\":3,\"productid\":\"unit.cone\",\"objectid\":\"cone\"},{\"id\":2,\"version\":1,\"productid\":\"unit.flag\",\"objectid\":\"flag\"}]}}");
        Result result = Result.fromJSON(units);
        Units u = Units.fromJSON(units.GetField("items"));
        Assert.Equal(0, result.errorcode);
        Assert.Equal("s1", result.server);
        // totalitems (60) feeds totalunits, while the list holds only the two items actually sent.
        Assert.Equal(60, u.totalunits);
        Assert.Equal(new[] { "cone", "flag" }, u.units.Select(x => x.objectid));
        Assert.Equal(3, u.units[0].version);
        Assert.Null(u.units[0].url);

        JSONObject mines = new JSONObject("{\"errorcode\":5,\"errormessage\":\"busy\",\"items\":{\"totalitems\":1,\"numitems\":1,\"items\":[{\"id\":9,\"productid\":\"mine.hole\"}]}}");
        Assert.Equal(5, Result.fromJSON(mines).errorcode);
        Mines m = Mines.fromJSON(mines.GetField("items"));
        Assert.Equal(1, m.nummines);
        Assert.Equal(9, m.mines[0].id);
        Assert.Null(m.mines[0].objectid);
        // A null reply gives a null list, but an object with no items array gives an empty one.
        Assert.Null(Mines.fromJSON(null).mines);
        Assert.Empty(Mines.fromJSON(new JSONObject("{\"totalitems\":0,\"numitems\":0}")).mines);
        Assert.Empty(Units.fromJSON(new JSONObject("{\"totalitems\":0,\"numitems\":0}")).units);
    }

    [Fact]
    public void EventBusDelaysReachListenersUnderProduction() {
        using (Session s = new Session(start: false)) {
            Engine.load(3);
            EventBus bus = s.get<EventBus>();
            // With a 0.5 s delay, the NetworkError scene is still loaded after 0.4 s. After 0.2 s
            // more (0.6 s in all), onPrev has taken the game Home.
            bus.fire("onPrev", null, 0.5f);
            Engine.run(0.4f);
            Assert.Equal("NetworkError", Application.loadedLevelName);
            Engine.run(0.2f);
            Assert.Equal("Home", Application.loadedLevelName);
        }
    }

    [Fact]
    public void XDataSavesLoadsAndSetsATamperedFileAside() {
        using (Session s = new Session(start: false)) {
            Engine.load(3);
            GameObject go = new GameObject("Data");
            XData x = go.AddComponent<XData>();
            x.data.player.score = 1234;
            x.data.levelinfo.ballonright = true;
            // Deactivating writes data.xml and activating reads it back, so the same component
            // then shows the saved score and side.
            go.SetActive(false);
            string path = Path.Combine(s.dir, "data.xml");
            Assert.Contains("<score>1234</score>", File.ReadAllText(path));

            go.SetActive(true);
            Assert.Equal(1234, x.data.player.score);
            Assert.True(x.data.levelinfo.ballonright);

            // A hand edit of the saved value makes the next XData log the tampering and start from
            // score 0. It also moves the file aside to data.xml.bad.xml, keeping the edited
            // contents.
            File.WriteAllText(path, File.ReadAllText(path).Replace("1234", "9999"));
            XData next = new GameObject("Next").AddComponent<XData>();
            Assert.Contains("DATA TAMPERING DETECTED", s.log);
            Assert.Equal(0, next.data.player.score);
            Assert.False(File.Exists(path));
            Assert.Contains("9999", File.ReadAllText(path + ".bad.xml"));
        }
    }
}
