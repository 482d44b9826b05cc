/*
 * Plays Level1 through a whole round: the fetch with a selection window, and placing units, mines
 * and players on their slots and docks. It covers switching the ball side, the kick, scoring hits
 * and their limits, goals and other endings, the keeper, midfield tilt gravity, dragging and the
 * five-play cycle that ends in score entry. Each test opens its own Session and calls level1, and
 * most then kick so the ball is live before hits are sent as command strings. Physics gravity and
 * Model.instance are shared, so tests check that gravity returns to default where the level
 * changes it.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using norletia.unity.x;
using norletia.unity.game;
using norletia.unity.boppers;

public class LevelTests {
    [Fact]
    public void Level1FetchesWithASelectionThenPlacesUnitsAndMines() {
        using (Session s = new Session()) {
            // The log length before loading marks where this level's requests begin, so only
            // Level1's own fetches are checked.
            int mark = s.log.Length;
            s.level1();
            // Both requests carry the same selection=0,50 window.
            Assert.Contains("type=unit&selection=0,50", s.since(mark));
            Assert.Contains("type=mine&selection=0,50", s.since(mark));
            Assert.True(s.active("Level1Play(Clone)"));
            Assert.Equal(new[] { "Cone(Clone)", "Flag(Clone)" }, s.find("Units").transform.Cast<Transform>().Select(t => t.name).OrderBy(n => n));
            // Four mine clones sit among the direct children of Mineables.
            Assert.Equal(4, s.find("Mineables").transform.Cast<Transform>().Count(t => t.name.EndsWith("(Clone)")));
            Assert.False(s.active("BusyOverlay"));
            Assert.Equal("1", s.text("Number"));
            // cacheunits is false once Level1 is up.
            Assert.False(UnitsManager.instance.cacheunits);
        }
    }

    [Fact]
    public void ResetReplaysWithoutFetchingReloadFetchesBackGoesHome() {
        using (Session s = new Session()) {
            s.level1();
            int mark = s.log.Length;
            // Reset replays without a unit request and counts as the first play. Reload fetches
            // again, and both leave two units.
            s.cmd("tap Reset", "wait 3");
            Assert.DoesNotContain("type=unit", s.since(mark));
            Assert.Equal(1, Model.instance.levelplayedtime);
            Assert.Equal(2, s.find("Units").transform.childCount);
            mark = s.log.Length;
            s.cmd("tap Reload", "wait 3");
            Assert.Contains("type=unit", s.since(mark));
            Assert.Equal(2, s.find("Units").transform.childCount);
            Level1 level = s.get<Level1>();
            level.gravity = new Vector3(0, -5, 0);
            // Disabling Level1 restores default gravity and enabling it reapplies its own, as Home
            // does.
            level.enabled = false;
            Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
            level.enabled = true;
            Assert.Equal(new Vector3(0, -5, 0), Physics.gravity);
            s.cmd("tap Prev");
            Assert.Equal("Home", Application.loadedLevelName);
            s.level1();
            // Both Prev and the Escape key lead from Level1 back to Home.
            s.cmd("key Escape");
            Assert.Equal("Home", Application.loadedLevelName);
        }
    }

    [Fact]
    public void FieldSetupPlacesPlayersMinesAndTheSavedSide() {
        using (Session s = new Session()) {
            s.level1();
            Bopper[] players = s.find("Dockables").GetComponentsInChildren<Bopper>();
            Assert.Equal(4, players.Length);
            Assert.Equal(2, players.Select(p => p.renderer.material.mainTexture).Distinct().Count());
            Vector3[] docks = s.find("Docks").GetComponentsInChildren<Dock>().Select(d => d.transform.position).ToArray();
            // Every player sits at some dock's x and y within 0.01, at z = -1.75.
            Assert.All(players, p => Assert.Contains(docks, d => Mathf.Abs(d.x - p.transform.position.x) < 0.01f
                && Mathf.Abs(d.y - p.transform.position.y) < 0.01f && Mathf.Abs(p.transform.position.z + 1.75f) < 0.01f));
            // These templates stay inactive in a normal level; the mines placed are clones.
            Assert.All(new[] { "Bonus", "Hole", "Mower" }, t => Assert.False(s.find(t).activeSelf));
            Vector3[] slots = s.find("Mines").GetComponentsInChildren<norletia.unity.boppers.Mine>().Select(m => m.transform.position).ToArray();
            Assert.All(s.find("Mineables").GetComponentsInChildren<Mineable>(), m => Assert.Contains(slots, v =>
                Mathf.Abs(v.x - m.transform.position.x) < 0.01f && Mathf.Abs(v.y - m.transform.position.y) < 0.01f));
            Assert.DoesNotContain("zero quaternion", s.log); // units, mines and state prefabs spawn unturned

            Assert.True(s.active("BallfieldLeft"));
            Assert.True(s.active("CatapultL"));
            // Switching to the right swaps both field and catapult. The choice survives Reset, and
            // switching back writes false to the saved ballonright.
            s.cmd("tap BallfieldToRight");
            Assert.True(s.active("BallfieldRight") && s.active("CatapultR"));
            Assert.False(s.active("BallfieldLeft") || s.active("CatapultL"));
            s.cmd("tap Reset", "wait 3");
            Assert.True(s.active("BallfieldRight") && s.active("CatapultR"));
            s.cmd("tap BallfieldSwitch");
            Assert.True(s.active("BallfieldLeft") && s.active("CatapultL"));
            Assert.False(s.get<Game>().xdata.data.levelinfo.ballonright);

            // Only back-row docks left when a draggable player draws: it takes one, and every player is placed.
            foreach (Dock d in s.find("Docks").GetComponentsInChildren<Dock>()) { d.toprow = true; }
            Model.instance.level = Model.Level.HARD;
            // Start runs on a background thread joined with a 5 s limit. If placement does not
            // finish, Join returns false and the test fails instead of hanging, and IsBackground
            // lets the process still exit.
            Thread start = new Thread(() => s.find("Docks").SendMessage("Start", SendMessageOptions.DontRequireReceiver)) { IsBackground = true };
            start.Start();
            Assert.True(start.Join(5000));
            players = s.find("Dockables").GetComponentsInChildren<Bopper>();
            // Four distinct positions means no two players ended up on the same dock.
            Assert.Equal(4, players.Select(p => p.transform.position).Distinct().Count());
        }
    }

    [Fact]
    public void TheKickReachesEveryPart() {
        using (Session s = new Session()) {
            s.level1();
            // Before the kick the ball's collider is off, so nothing can score yet.
            Assert.False(s.find("BallL").GetComponent<SphereCollider>().enabled);
            s.kick();
            Assert.Contains("<SOUND> Kick on Catapults", s.log);
            Assert.Contains("<SOUND> Whistle on Ballfields", s.log);
            Assert.False(s.active("BallfieldButtons"));
            Assert.False(s.active("BallStopper"));
            Assert.False(s.active("ArcL") || s.active("ArcR"));
            GameObject ball = s.find("BallL");
            // After the kick the ball is detached, falls under gravity with its collider on and is
            // rising, while Player1 turns kinematic.
            Assert.Null(ball.transform.parent);
            Assert.True(ball.rigidbody.useGravity);
            Assert.True(ball.GetComponent<SphereCollider>().enabled);
            Assert.True(ball.rigidbody.velocity.y > 0);
            Assert.True(s.find("Player1").rigidbody.isKinematic);
        }
    }

    [Fact]
    public void TheArcKicksItsShot() {
        using (Session s = new Session()) {
            s.level1();
            Engine.deltaTime = 0.005f; // four frames a physics step: the press or the release comes between steps
            s.cmd("drag ArcL -25 19");
            Assert.Contains("<SOUND> Kick on Catapults", s.log);
            // The drag ends at (-25, 19) in world units, and the ball is expected there to two
            // decimals.
            Assert.Equal(-25f, s.find("BallL").transform.position.x, 2);
            Assert.Equal(19f, s.find("BallL").transform.position.y, 2);
        }
    }

    [Fact]
    public void BusyAndHelpPauseTheCatapult() {
        using (Session s = new Session()) {
            s.level1();
            s.cmd("tap Help");
            Assert.True(s.active("HelpUI"));
            // While help is open a kick is ignored. After it closes, onBusy blocks kicks again
            // until onFree.
            s.kick();
            Assert.DoesNotContain("Kick on", s.log);
            s.cmd("tap HelpClose");
            Assert.False(s.active("HelpUI"));
            s.get<EventBus>().fire("onBusy");
            s.kick();
            Assert.DoesNotContain("Kick on", s.log);
            s.get<EventBus>().fire("onFree");
            s.kick();
            Assert.Contains("Kick on", s.log);
        }
    }

    [Fact]
    public void AFrontHitScoresAtMostOnceASecond() {
        using (Session s = new Session()) {
            s.level1();
            s.kick();
            s.cmd("hit BallL Player1");
            int first = s.score;
            // A first front hit is worth either 50 or 100.
            Assert.Contains(first, new[] { 50, 100 });
            // The five digit displays are read from ten-thousands down, so 100 must read "00100".
            Assert.Equal(first.ToString("00000"), string.Concat(new[] { "DD10000", "DD1000", "DD100", "DD10", "DD1" }.Select(s.text)));
            Assert.Equal("+" + first, s.find("Player1").GetComponentInChildren<TextMesh>().text);
            Assert.Contains("Bopper on Boppers", s.log);
            // Hitting again straight after leaving scores nothing. After waiting 1 s, the next hit
            // must add at least first + 50; for example, the total reaches at least 150 when first
            // is 50.
            s.cmd("leave BallL Player1", "hit BallL Player1");
            Assert.Equal(first, s.score);
            s.cmd("leave BallL Player1", "wait 1", "hit BallL Player1");
            Assert.True(s.score >= first + first + 50);
            // Only one ScorePoint clone is loaded at this point.
            Assert.Single(Engine.loaded, o => o.name == "ScorePoint(Clone)");

            // A penalty far larger than the score leaves it at 0 rather than below.
            s.get<EventBus>().fire("onBopperPoints", new Points(-100000));
            Engine.run(0.1f);
            Assert.Equal(0, s.score);
        }
    }

    [Fact]
    public void HitsFromBehindOrBeforeTheKickScoreNothing() {
        using (Session s = new Session()) {
            s.level1();
            // BallR's collider is turned on by hand so a hit before any kick can be tried; it must
            // score nothing.
            s.find("BallR").GetComponent<SphereCollider>().enabled = true;
            s.cmd("hit BallR Player1");
            Assert.Equal(0, s.score);
            s.kick();
            // Moving the ball to y = -27 makes this hit come from behind, which scores nothing.
            s.find("BallL").transform.position = new Vector3(0, -27, 0);
            s.cmd("hit BallL Player1");
            Assert.Equal(0, s.score);
        }
    }

    [Fact]
    public void TheBallIsPushedEveryThreeSecondsOnAPlayer() {
        using (Session s = new Session()) {
            s.level1();
            s.kick();
            Rigidbody ball = s.find("BallL").rigidbody;
            // Velocity is sampled at 2.8 s on the player, and the 0.4 s wait crosses the 3 s mark,
            // so the change must be 30 to three decimals. After leaving, 3.5 s more adds nothing,
            // so the change from the same sample stays 30.
            s.cmd("hit BallL Player1", "wait 2.8");
            Vector3 before = ball.velocity;
            s.cmd("wait 0.4");
            Assert.Equal(30f, (ball.velocity - before).magnitude, 3);
            s.cmd("leave BallL Player1", "wait 3.5");
            Assert.Equal(30f, (ball.velocity - before).magnitude, 3);
        }
    }

    [Theory]
    [InlineData("LevelEasy", 1000)]
    [InlineData("LevelMedium", 2500)]
    [InlineData("LevelHard", 5000)]
    public void AGoalScoresByLevelAndEndsTheRound(string level, int points) {
        using (Session s = new Session()) {
            s.level1(level);
            s.kick();
            s.cmd("hit BallL Goal");
            Assert.Equal(points, s.score);
            Assert.True(s.active("GameOverUI"));
            Assert.Equal("GOOAAALLL!!!", s.text("GameOverText"));
            Assert.Equal("GameOverGoal", s.find("GameOverImage").GetComponent<SpriteRenderer>().sprite.name);
            Assert.False(s.active("GameNumberUI"));
            Assert.Contains("<ANIMATOR> WinBanner show -> Shown", s.log);
            Assert.Contains("<ANIMATOR> WinGoal show -> Shown", s.log);
            s.cmd("hit BallL Goal");
            Assert.Equal(points, s.score);
        }
    }

    [Fact]
    public void KeeperBottomPostWallAndTVCamera() {
        using (Session s = new Session()) {
            s.level1();
            s.kick();
            // Post, wall and TV trigger end nothing; they play their sounds and switch on
            // TVCamera1.
            s.cmd("hit BallL Post", "hit BallL Wall", "hit BallL TVCameraTrigger");
            Assert.Contains("<SOUND> Hit on PostSound", s.log);
            Assert.Contains("<SOUND> Bump on SFX", s.log);
            Assert.True(s.active("TVCamera1"));
            // The goalie ends the round with "So close!" and freezes the ball, and a later Bottom
            // hit keeps that message.
            s.cmd("hit BallL Goalie");
            Assert.Equal("So close!", s.text("GameOverText"));
            Assert.Equal(RigidbodyConstraints.FreezeAll, s.find("BallL").rigidbody.constraints);
            s.cmd("hit BallL Bottom");
            Assert.Equal("So close!", s.text("GameOverText"));

            s.cmd("tap Next", "wait 3");
            s.kick();
            // Stopper also ends with "So close!", while Bottom with no earlier ending reads as out
            // of bounds.
            s.cmd("hit BallL Stopper");
            Assert.Equal("So close!", s.text("GameOverText"));
            s.cmd("tap Next", "wait 3");
            s.kick();
            s.cmd("hit BallL Bottom");
            Assert.Equal("Oops! Out of bounds!", s.text("GameOverText"));
        }
    }

    [Fact]
    public void TheExpertKeeperHeadsForTheBallFromWhereItStands() {
        using (Session s = new Session()) {
            s.level1("LevelHard");
            GameObject goalie = s.find("Goalie");
            goalie.transform.position = new Vector3(6, -21, 0); // moved right of its start, -3
            s.find("BallL").transform.position = new Vector3(2, -21, 0);
            // From x = 6 with the ball at 2, the keeper's velocity turns negative, toward the
            // ball.
            s.cmd("wait 0.6");
            Assert.True(goalie.rigidbody.velocity.x < 0);

            // The right ball, saved from the last play, then the left one after a switch.
            s.cmd("tap BallfieldToRight", "tap Reset", "wait 3");
            goalie = s.find("Goalie");
            goalie.transform.position = new Vector3(-3, -21, 0);
            // Goalie at -3 and ball at -8 give a negative velocity again. After switching back,
            // the left ball at 2 makes it positive.
            s.find("BallR").transform.position = new Vector3(-8, -21, 0);
            s.cmd("wait 0.6");
            Assert.True(goalie.rigidbody.velocity.x < 0);
            s.cmd("tap BallfieldSwitch");
            s.find("BallL").transform.position = new Vector3(2, -21, 0);
            s.cmd("wait 0.6");
            Assert.True(goalie.rigidbody.velocity.x > 0);
        }
    }

    [Theory]
    [InlineData("LevelEasy", 30f)]
    [InlineData("LevelMedium", 15f)]
    public void MidfieldTurnsTiltIntoSidewaysGravity(string level, float x) {
        using (Session s = new Session()) {
            s.level1(level);
            s.kick();
            s.cmd("tilt 0.25", "hit BallL Midfield"); // held at a slant: that reading is neutral
            SpriteRenderer indicator = s.find("TiltIndicator").GetComponent<SpriteRenderer>();
            Assert.Equal("TiltNormal", indicator.sprite.name);
            Assert.True(s.active("MidfieldArea"));
            // A small move from the 0.25 reading leaves sideways gravity at 0. At 0.75, x becomes
            // 30 on easy or 15 on medium, with the active sprite shown.
            s.cmd("tilt 0.3");
            Assert.Equal(0f, Physics.gravity.x);
            s.cmd("tilt 0.75");
            Assert.Equal(new Vector3(x, -9.81f, 0), Physics.gravity);
            Assert.Equal("TiltActive", indicator.sprite.name);
            // Leaving midfield restores default gravity, shows the disabled sprite and hides the
            // area.
            s.cmd("leave BallL Midfield");
            Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
            Assert.Equal("TiltDisabled", indicator.sprite.name);
            Assert.False(s.active("MidfieldArea"));
        }
    }

    /// <summary>
    /// Maps the object's world position to screen space through the main camera, presses or
    /// releases there, then runs 0.1 s so the drag handling sees the change.
    /// </summary>
    static void press(GameObject go, bool down) {
        Engine.pointer(Camera.main.WorldToScreenPoint(go.transform.position), down);
        Engine.run(0.1f);
    }

    [Fact]
    public void DraggingAPlayerTheBallAndABody() {
        using (Session s = new Session()) {
            s.level1();
            // Picks the first draggable player that is not kinematic.
            GameObject player = s.find("Dockables").GetComponentsInChildren<DragBopper>().First(d => !d.rigidbody.isKinematic).gameObject;
            press(player, true);
            Assert.True(s.active("FieldGlow"));
            // Pressing creates a .Drag object whose spring joint holds the player. Releasing
            // clears the glow and freezes the player where it lies.
            Assert.Same(player.rigidbody, s.find(player.name + ".Drag").GetComponent<SpringJoint>().connectedBody);
            press(player, false);
            Assert.False(s.active("FieldGlow"));
            Assert.Equal(RigidbodyConstraints.FreezeAll, player.rigidbody.constraints);

            s.kick();
            GameObject ball = s.find("BallL");
            press(ball, true);
            SpringJoint spring = s.find("BallL.Drag").GetComponent<SpringJoint>();
            Assert.Same(ball.rigidbody, spring.connectedBody);
            // Moving the held pointer to world (5, 5) pulls the spring anchor to x = 5 within one
            // decimal, and releasing detaches the ball.
            Engine.pointer(Camera.main.WorldToScreenPoint(new Vector3(5, 5, 0)), true);
            Engine.run(0.1f);
            Assert.Equal(5f, spring.transform.position.x, 1);
            press(ball, false);
            Assert.Null(spring.connectedBody);

            // Tapping the crate also creates a drag object.
            s.cmd("tap Crate");
            Assert.NotNull(s.find("Crate.Drag"));
        }
    }

    [Fact]
    public void NextReplaysUntilFivePlaysThenOpensScoreEntry() {
        using (Session s = new Session()) {
            s.level1();
            s.kick();
            s.cmd("hit BallL Player1", "hit BallL Bottom");
            int score = s.score;
            Assert.True(s.active("GameOverUI"));
            // Next after an ended round replays: plays become 2, the score carries over and the
            // counter shows "2".
            s.cmd("tap Next", "wait 3");
            Assert.Equal(2, Model.instance.levelplayedtime);
            Assert.Equal(score, s.score);
            Assert.Equal("2", s.text("Number"));
            s.kick();
            s.cmd("hit BallL Bottom");
            // With five plays counted, Next opens score entry showing the total, the default name
            // and a score analytics event. Reset then starts again at 0.
            Model.instance.levelplayedtime = 5;
            s.cmd("tap Next");
            Assert.True(s.active("ScoreEntry"));
            Assert.Equal(score.ToString(), s.text("MyScore"));
            Assert.Equal("Enter Your Name", s.text("UserName"));
            Assert.Contains("<ANALYTICS> event EASY /  / Score = " + score, s.log);
            s.cmd("tap Reset", "wait 3");
            Assert.Equal(0, s.score);
        }
    }
}
