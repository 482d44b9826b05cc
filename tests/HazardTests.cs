/*
 * Exercises each hazard in the Mineables group by switching its template on, kicking, then sending
 * hits as command strings. Each test checks the score and the sounds or animations logged, plus
 * the changes left on the ball, on gravity or on the hazard. The round helper is the only setup
 * path: it loads Level1, enables the named children and kicks, so every test starts with a live
 * ball. Tests that change global physics check it is back to default before their Session is
 * disposed.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using norletia.unity.game;
using norletia.unity.boppers;
using norletia.freekick.mine;
using BoppersMines = norletia.unity.boppers.Mines;

/// <summary>Each hazard's template is brought into play before the kick, as Mines brings in its clones.</summary>
public class HazardTests {
    /// <summary>
    /// Finds each hazard among the direct children of Mineables by exact name. First throws if a
    /// name is missing, so a misspelt hazard fails the setup instead of testing nothing. The kick
    /// comes last so the hazards are already active when the ball launches.
    /// </summary>
    static Session round(params string[] hazards) {
        Session s = new Session();
        s.level1();
        foreach (string h in hazards) { s.find("Mineables").transform.Cast<Transform>().First(t => t.name == h).gameObject.SetActive(true); }
        s.kick();
        return s;
    }

    [Fact]
    public void ScoringHazardsScoreOnceWithTheirEffect() {
        using (Session s = round("Bonus", "Chicken", "Fireworks", "Poop", "Pump", "Spring")) {
            GameObject ball = s.find("BallL");
            // Points line up index by index with names. For example, index 2 pairs Fireworks with
            // 250, and the loop needs each hit to add exactly that to the running score.
            int[] points = { 500, 150, 250, 75, 100, 125 };
            string[] names = { "Bonus", "Chicken", "Fireworks", "Poop", "Pump", "Spring" };
            for (int i = 0; i < names.Length; i++) {
                int before = s.score;
                GameObject hazard = s.find(names[i]);
                s.cmd("hit BallL " + names[i]);
                Assert.Equal(before + points[i], s.score);
                // A second raw contact, followed by a 0.1 s run, must leave the score unchanged,
                // so each hazard pays out only once in a round.
                Engine.contact(ball, hazard, true);
                Engine.run(0.1f);
                Assert.Equal(before + points[i], s.score);
            }
            // After all six hits, Bonus is gone and Chicken and Fireworks have hidden their bodies
            // behind spawned effects. The ball ends up with drag 5, the poop texture and double
            // scale, and Spring has animated and stays visible.
            Assert.Null(s.find("Bonus"));
            Assert.Contains("<SOUND> Bonus on Bonus", s.log);
            Assert.Contains("<SOUND> Chicken_hit1 on Chicken", s.log);
            Assert.NotNull(s.find("Chicken").transform.Cast<Transform>().FirstOrDefault(t => t.name == "Feathers(Clone)"));
            Assert.False(s.find("ChickenBody").renderer.enabled);
            Assert.NotNull(s.find("Fireworks").transform.Cast<Transform>().FirstOrDefault(t => t.name == "FireworkDisplay(Clone)"));
            Assert.False(s.find("Fireworks").renderer.enabled);
            Assert.Equal(5f, ball.rigidbody.drag);
            Assert.Equal("PoopTexture", ball.renderer.material.mainTexture.name);
            Assert.Equal(new Vector3(2, 2, 2), ball.transform.localScale);
            Assert.Contains("<ANIMATION> Spring", s.log);
            Assert.True(s.find("Spring").renderer.enabled);
        }
    }

    [Fact]
    public void HazardsAreSilentWithSoundOff() {
        using (Session s = round("Pump")) {
            // Sound is switched off after the kick but before the hit, so only the hazard's own
            // sound is under test; the 100 points still arrive.
            s.get<Game>().xdata.data.optionsinfo.soundOn = false;
            s.cmd("hit BallL Pump");
            Assert.Equal(100, s.score);
            Assert.DoesNotContain("<SOUND> Pump", s.log);
        }
    }

    [Fact]
    public void CannonDoublesGravityUntilTheNextPlayerHit() {
        using (Session s = round("Cannon")) {
            s.cmd("hit BallL Cannon");
            Assert.Equal(200, s.score);
            // Gravity is twice the default: 2 × -9.81 = -19.62. The Player1 hit below must bring
            // it back to -9.81 and clear hitcannon, without scoring.
            Assert.Equal(new Vector3(0, -19.62f, 0), Physics.gravity);
            Assert.False(s.find("Cannon").renderer.enabled);
            s.cmd("hit BallL Player1");
            Assert.Equal(200, s.score);
            Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
            Assert.False(Model.instance.hitcannon);
        }
    }

    [Fact]
    public void GhostFadesTheBallUntilItLeavesAPlayer() {
        using (Session s = round("Ghost")) {
            GameObject ball = s.find("BallL");
            s.cmd("hit BallL Ghost");
            Assert.Equal(100, s.score);
            Assert.Equal(0.3f, ball.renderer.material.color.a);
            // While the ball is ghosted, every player capsule in Dockables becomes a trigger.
            // Hitting and then leaving Player1 restores solid colliders and full alpha.
            Assert.All(s.find("Dockables").GetComponentsInChildren<CapsuleCollider>(), c => Assert.True(c.isTrigger));
            s.cmd("hit BallL Player1", "leave BallL Player1");
            Assert.Equal(100, s.score);
            Assert.Equal(1f, ball.renderer.material.color.a);
            Assert.All(s.find("Dockables").GetComponentsInChildren<CapsuleCollider>(), c => Assert.False(c.isTrigger));
            Assert.False(Model.instance.hitghost);
        }
    }

    [Fact]
    public void HoleAndRefereeEndTheRound() {
        using (Session s = round("Hole")) {
            s.cmd("hit BallL Hole");
            Assert.Equal(50, s.score);
            Assert.False(s.find("BallL").renderer.enabled);
            Assert.False(s.find("BallL").GetComponent<SphereCollider>().enabled);
            Assert.Equal("You fell down a hole!", s.text("GameOverText"));
        }
        using (Session s = round("Referee")) {
            s.cmd("hit BallL Referee");
            Assert.Equal(300, s.score);
            Assert.Equal(RigidbodyConstraints.FreezeAll, s.find("BallL").rigidbody.constraints);
            GameObject card = s.find("YellowCard(Clone)");
            Assert.Same(s.find("Referee").transform, card.transform.parent);
            // The card is parented to the referee and raised to local height 9. After the 2.5 s
            // wait it must be gone.
            Assert.Equal(9f, card.transform.localPosition.y);
            Assert.Contains("<ANIMATOR> Card showyellowcard -> Shown", s.log);
            Assert.Equal("Yellow card!", s.text("GameOverText"));
            s.cmd("wait 2.5");
            Assert.Null(s.find("YellowCard(Clone)"));
        }
    }

    [Fact]
    public void GopherScoresOnlyWhilePeeking() {
        // The hash is built from the full layer-qualified state path, because that is the form
        // compared against nameHash below.
        int peek = Animator.StringToHash("Base Layer.GopherPeekAnimation");
        System.Func<Session, bool> peeking = x => x.find("GopherBody").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash == peek;
        using (Session s = round("Gopher")) {
            // At the start of a round the gopher is not peeking, and a hit then scores 0.
            Assert.False(peeking(s));
            s.cmd("hit BallL Gopher");
            Assert.Equal(0, s.score);
        }
        using (Session s = round("Gopher")) {
            // Steps at most 1000 frames until the gopher peeks, then waits 0.3 s into the peek
            // before the hit that pays 400.
            for (int i = 0; i < 1000 && !peeking(s); i++) { Engine.frame(); }
            s.cmd("wait 0.3", "hit BallL Gopher");
            Assert.Equal(400, s.score);
            Assert.Contains("<ANIMATOR> GopherBody idle -> GopherIdle", s.log);
        }
    }

    [Fact]
    public void MowerHoldsThenEjectsTheBall() {
        using (Session s = round("Mower")) {
            GameObject ball = s.find("BallL");
            // Velocity is sampled before the hit so the change after release can be measured: 15
            // units to two decimals. The ball must also be shrunk and stay hidden until 0.2 s
            // later.
            Vector3 velocity = ball.rigidbody.velocity;
            s.cmd("hit BallL Mower");
            Assert.Equal(350, s.score);
            Assert.False(ball.renderer.enabled);
            Assert.Equal(RigidbodyConstraints.FreezeAll, ball.rigidbody.constraints);
            s.cmd("wait 1.5");
            Assert.Equal(RigidbodyConstraints.None, ball.rigidbody.constraints);
            Assert.Equal(15f, (ball.rigidbody.velocity - velocity).magnitude, 2);
            Assert.True(ball.transform.localScale.x < 1f);
            s.cmd("wait 0.2");
            Assert.True(ball.renderer.enabled);
        }
    }
}
