/*
 * Drives the game against the local server that each Session starts, using Host commands such as
 * tap, type, drag and wait, then checks scene objects, the captured console log and the server's
 * leaders.json in the session folder. Some tests change the server's data through the before
 * callback, which runs before scene 0 loads. Others dispose the server or set
 * Engine.internetReachability to NotReachable to reach the failed-fetch and offline paths.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using norletia.unity.game;

/// <summary>The jobs that ask the game's server: score entry, leaderboards, other games, and the fetches' error paths.</summary>
public class ServerTests {
    [Fact]
    public void ScoreEntryPlacesTheScoreAndShowsTheBoard() {
        using (Session s = new Session()) {
            // scoreentry plays Level1, kicks the left ball, sets levelplayedtime to 5 and taps
            // Next, which opens score entry.
            s.scoreentry();
            int score = s.score;
            // The typed name is 27 characters and the field keeps the first 20, "Alexandra The
            // Great ", including its trailing space, which the stored entry also keeps.
            s.cmd("tap EnterName", "type Alexandra The Great Striker");
            Assert.Equal("Alexandra The Great ", s.text("UserName"));
            s.cmd("tap ScoreSubmit");
            // The substring check shows that the name and the score are stored next to each other
            // in the JSON entry that the submit writes.
            Assert.Contains("\"name\":\"Alexandra The Great \",\"highscore\":" + score, File.ReadAllText(Path.Combine(s.dir, "server", "leaders.json")));
            Assert.False(s.active("ScoreEntry"));
            Assert.True(s.active("LeaderboardUI"));
            // Ann, from the seeded data, stays in row 1 and the new entry takes row 2.
            Assert.Equal(new[] { "Ann", "Alexandra The Great " }, new[] { s.text("Name1"), s.text("Name2") });
            Assert.Equal(score.ToString(), s.text("Score2"));
            // level1 chose LevelEasy, so the submit logs the PlayEasy action.
            Assert.Contains("<SESSIONM> action PlayEasy", s.log);

            s.cmd("tap PlayAgain");
            Assert.Equal("Level1", Application.loadedLevelName);
            // The count that scoreentry set to 5 reads 1 once Level1 has loaded again.
            Assert.Equal(1, Model.instance.levelplayedtime);
        }
    }

    [Fact]
    public void ANamelessSubmitOnlyReadsTheBoard() {
        using (Session s = new Session()) {
            s.scoreentry();
            string before = File.ReadAllText(Path.Combine(s.dir, "server", "leaders.json"));
            s.cmd("tap ScoreSubmit");
            // A submit with no name leaves the server file unchanged, byte for byte, but still
            // fills the board.
            Assert.Equal(before, File.ReadAllText(Path.Combine(s.dir, "server", "leaders.json")));
            Assert.Equal("Ann", s.text("Name1"));
        }
    }

    [Fact]
    public void HomeBoardShowsTheThreeLevelsAndToday() {
        // The timestamp is the current UTC time in round-trip format, so this entry passes the
        // Today filter. The string closes the JSON array with its own ']'.
        string today = "{\"leaderboard\":\"dropkickleaderboard\",\"level\":2,\"name\":\"Dee\",\"highscore\":100,\"timestamp\":\""
            + System.DateTime.UtcNow.ToString("o") + "\"}]";
        // Trailing whitespace and the file's closing ']' are stripped and ",today" is appended, so
        // the array stays well formed only if the file ends with ']'.
        using (Session s = new Session(before: data => File.WriteAllText(Path.Combine(data, "leaders.json"),
                File.ReadAllText(Path.Combine(data, "leaders.json")).TrimEnd().TrimEnd(']') + "," + today))) {
            s.cmd("tap Leaderboard");
            Assert.True(s.active("LeaderboardUI"));
            Assert.Equal(new[] { "Ann", "Bo", "Dee", "Cy" }, new[] { s.text("Name1"), s.text("Name4"), s.text("Name5"), s.text("Name7") });
            Assert.Equal("AllTimeSelected", s.find("AllTimeTab").GetComponent<SpriteRenderer>().sprite.name);
            s.cmd("tap ToggleAllTime");
            // Under Today, only Dee's fresh entry passes the filter. It moves up to row 4, and
            // rows 1 and 7 are left blank.
            Assert.Equal(new[] { "", "Dee", "" }, new[] { s.text("Name1"), s.text("Name4"), s.text("Name7") });
            Assert.Equal("TodaySelected", s.find("TodayTab").GetComponent<SpriteRenderer>().sprite.name);
            s.cmd("tap ToggleAllTime");
            Assert.Equal("Cy", s.text("Name7"));
            s.cmd("tap LeaderboardClose");
            Assert.False(s.active("LeaderboardUI"));

            // Offline, the board opens its offline panel with empty rows.
            Engine.internetReachability = NetworkReachability.NotReachable;
            s.cmd("tap Leaderboard");
            Assert.True(s.active("LeaderboardOffline"));
            Assert.Equal("", s.text("Name1"));
        }
    }

    [Fact]
    public void AFailedBoardRequestLeavesItEmpty() {
        using (Session s = new Session()) {
            // With the server gone, the request fails while the network still reads as reachable.
            // The board opens empty rather than offline, and the busy overlay is cleared.
            s.server.Dispose();
            s.cmd("tap Leaderboard");
            Assert.True(s.active("LeaderboardUI"));
            Assert.False(s.active("LeaderboardOffline"));
            Assert.Equal("", s.text("Name1"));
            Assert.False(s.active("BusyOverlay"));
        }
    }

    [Fact]
    public void MoreGamesShowsIconsAndOpensStoreLinks() {
        using (Session s = new Session()) {
            s.cmd("tap MoreFromNorletia");
            Assert.Equal("MFJ", Application.loadedLevelName);
            for (int i = 1; i <= 3; i++) {
                Assert.True(s.active("GameIcon" + i));
                // Each icon's texture is 64 pixels wide, which shows the icons were fetched.
                Assert.Equal(64, s.find("GameIcon" + i).GetComponent<SpriteRenderer>().sprite.texture.width);
            }
            Assert.False(s.active("MoreOffline"));
            s.cmd("tap NorletiaGame1", "tap NorletiaGame3", "tap MoreRateThis");
            Assert.Contains("<OPEN URL> market://details?id=com.example.one", s.log);
            Assert.Contains("<OPEN URL> market://details?id=com.example.three", s.log);
            Assert.Contains("<OPEN URL> market://details?id=com.norletia.dropkick", s.log);
            s.cmd("tap MoreBack");
            Assert.Equal("Home", Application.loadedLevelName);
            // Escape in the MFJ scene also returns to Home.
            s.cmd("tap MoreFromNorletia", "key Escape");
            Assert.Equal("Home", Application.loadedLevelName);
        }
    }

    [Fact]
    public void MoreGamesOfflineShowsTheNotice() {
        using (Session s = new Session()) {
            Engine.internetReachability = NetworkReachability.NotReachable;
            s.cmd("tap MoreFromNorletia");
            Assert.True(s.active("MoreOffline"));
            Assert.False(s.active("GameIcon1"));
            // A game tile tapped while offline opens no link.
            s.cmd("tap NorletiaGame1");
            Assert.DoesNotContain("<OPEN URL>", s.log);
        }
    }

    [Fact]
    public void Level1PlaysOnWhenTheFetchFails() {
        using (Session s = new Session()) {
            // The item fetch fails, so no units are placed, but the four mines are still cloned
            // into Mineables.
            s.server.Dispose();
            s.level1();
            Assert.Equal(0, s.find("Units").transform.childCount);
            Assert.Equal(4, s.find("Mineables").transform.Cast<Transform>().Count(t => t.name.EndsWith("(Clone)")));
            Assert.False(s.active("BusyOverlay"));
        }
    }

    [Fact]
    public void AnEmptyListOrAMissingBundlePlacesWhatThereIs() {
        // Two unit items are given: one names the cone bundle and one a bundle that does not
        // exist. Only the cone is placed, and the missing bundle logs a load warning.
        using (Session s = new Session(before: data => File.WriteAllText(Path.Combine(data, "items.json"),
                "[{\"id\":1,\"version\":1,\"owner\":\"norletia.freekick\",\"type\":\"unit\",\"productid\":\"u\",\"objectid\":\"cone\"}," +
                "{\"id\":2,\"version\":1,\"owner\":\"norletia.freekick\",\"type\":\"unit\",\"productid\":\"u\",\"objectid\":\"nosuchbundle\"}]"))) {
            s.level1();
            Assert.Contains("Mines<0,0>", s.log);
            Assert.Contains("WARNING: FAILED TO LOAD", s.log);
            Assert.Equal(new[] { "Cone(Clone)" }, s.find("Units").transform.Cast<Transform>().Select(t => t.name));
            Assert.Equal(4, s.find("Mineables").transform.Cast<Transform>().Count(t => t.name.EndsWith("(Clone)")));
            Assert.False(s.active("BusyOverlay"));
        }
    }
}
