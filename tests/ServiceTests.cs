using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using norletia.unity.x;
using norletia.unity.game;
using norletia.unity.facebook;
using norletia.unity.leaderboard;
using norletia.unity.sessionm;

/// <summary>The jobs that run through the outside services' stand-ins: share, options, rewards, ads, analytics, saved data.</summary>
public class ServiceTests {
    sealed class Listener : FBManager.FBLoginListener, FBManager.FBShareListener {
        public int logins, friends, successes, failures;
        public void FBLoginComplete() { logins++; }
        public void FBFriendsComplete() { friends++; }
        public void FBShareSuccess() { successes++; }
        public void FBShareFail() { failures++; }
    }

    [Fact]
    public void ShareLogsInFirstThenPostsTheScore() {
        using (Session s = new Session()) {
            s.scoreentry();
            // With FACEBOOK_USER_FILE pointing at an empty JSON object, this share ends in
            // ShareFailUI.
            File.WriteAllText(Path.Combine(s.dir, "nobody.json"), "{}");
            System.Environment.SetEnvironmentVariable("FACEBOOK_USER_FILE", Path.Combine(s.dir, "nobody.json"));
            s.cmd("tap ScoreShare");
            // The variable is cleared straight after the tap, so the next share logs in as the
            // default user.
            System.Environment.SetEnvironmentVariable("FACEBOOK_USER_FILE", null);
            Assert.True(s.active("ShareFailUI"));
            s.cmd("tap DialogClose", "tap ScoreShare");
            Assert.True(FB.IsLoggedIn);
            Assert.Contains("<FB> login 100000000000001", s.log);
            Assert.Contains("I got a score of " + s.score + " in Drop Kick! http://www.games.example/website/dropkick/", s.log);
            Assert.True(s.active("ShareSuccessUI"));
            Assert.Contains("<SESSIONM> action ShareScore", s.log);
            s.cmd("tap DialogClose");
            Assert.False(s.active("ShareSuccessUI"));
            // The mark excludes the earlier login, so this check shows that a share made while
            // logged in posts without logging in again.
            int mark = s.log.Length;
            s.cmd("tap ScoreShare");
            Assert.DoesNotContain("<FB> login", s.since(mark));
            Assert.Contains("<FB> post", s.since(mark));

            FB.Logout();
            // Calling FBLoginComplete directly while logged out leads, after a short run, to the
            // failure dialog.
            s.get<NewHighScoreView>().FBLoginComplete();
            Engine.run(0.1f);
            Assert.True(s.active("ShareFailUI"));
        }
    }

    [Fact]
    public void FBManagerLoadsFriendsAndPosts() {
        using (Session s = new Session()) {
            Listener l = new Listener();
            FBManager.instance.Post("hello", l);
            // A post made before login produces neither a success callback nor a failure callback.
            Assert.Equal(0, l.successes + l.failures);
            // Here the login also brings a friends callback, one of each.
            FBManager.instance.Login(l, true);
            Assert.Equal(1, l.logins);
            Assert.Equal(1, l.friends);
            Assert.Equal("Local Player", FBManager.instance.UserName());
            // All lists five friends in this order. Gamers and Invitables are subsets of them, and
            // Invitables holds two.
            Assert.Equal(new[] { "Ann Field", "Bo Keeper", "Cy Winger", "Di Striker", "Ed Sweeper" },
                FBManager.instance.getFriends(FBManager.FriendCategory.All).Select(f => f.friendname));
            Assert.Equal("100000000000003", FBManager.instance.getFriends(FBManager.FriendCategory.Gamers)[1].friendid);
            Assert.Equal(2, FBManager.instance.getFriends(FBManager.FriendCategory.Invitables).Count);

            string shot = Path.Combine(s.dir, "shot.png");
            // The screenshot file holds three arbitrary bytes.
            File.WriteAllBytes(shot, new byte[] { 1, 2, 3 });
            FBManager.instance.Post("hello", l);
            FBManager.instance.PostScreenshot("look", shot, l);
            FBManager.instance.PostScreenshot("look", new byte[] { 4 }, l);
            Engine.run(0.1f);
            // A text post, a screenshot from a path and a screenshot from bytes all succeed once
            // the engine runs, which gives three successes. They log a feed POST and a photos
            // POST, and the text post's id is the user id, an underscore and digits.
            Assert.Equal(3, l.successes);
            Assert.Contains("<FB> POST me/feed", s.log);
            Assert.Contains("<FB> POST me/photos", s.log);
            Assert.Matches("<FB> post 100000000000001_[0-9]+ hello", s.log);
        }
    }

    [Fact]
    public void FriendDialogPagesBySwipeAndSharesToTheChosenFriend() {
        using (Session s = new Session()) {
            s.level1();
            s.cmd("open FBFriendDialog");
            // Before login, the dialog shows the NoFriends notice.
            Assert.True(s.active("NoFriends"));
            s.cmd("tap DialogClose");
            FBManager.instance.Login(new Listener(), true);
            s.cmd("open FBFriendDialog");
            Assert.False(s.active("NoFriends"));
            Assert.Equal(new[] { "Ann Field", "Bo Keeper" }, new[] { s.text("FriendName1"), s.text("FriendName2") });
            // Both entries were hidden by the open before login; each still fetches its avatar.
            Assert.All(new[] { "FriendAvatar1", "FriendAvatar2" }, n => Assert.Equal(64, s.find(n).renderer.material.mainTexture.width));
            // Five friends fill pages of two. A drag with 45 moves on to Cy and Di. One with 15
            // steps back to Ann's page, and another wraps round to the last page, which holds only
            // Ed, so entry 2 hides.
            s.cmd("drag Friend1 45 20");
            Assert.Equal(new[] { "Cy Winger", "Di Striker" }, new[] { s.text("FriendName1"), s.text("FriendName2") });
            s.cmd("drag Friend1 15 20");
            Assert.Equal("Ann Field", s.text("FriendName1"));
            s.cmd("drag Friend1 15 20");
            Assert.Equal("Ed Sweeper", s.text("FriendName1"));
            Assert.False(s.active("Friend2"));
            Assert.DoesNotContain("<FB> post", s.log);
            // Tapping entry 1 invites Ed, the friend it shows, logs the invite post and closes the
            // dialog.
            s.cmd("tap Friend1");
            Assert.Matches("<FB> post 100000000000001_[0-9]+ to AVinvite0002: Come and play with me!", s.log);
            Assert.False(s.active("FBFriendDialogUI"));

            // Two friends fill the two entries: one page, and a swipe keeps it.
            s.get<FBFriendDialog>().category = FBManager.FriendCategory.Invitables;
            s.cmd("open FBFriendDialog", "drag Friend1 45 20");
            Assert.True(s.active("Friend1") && s.active("Friend2"));
            Assert.Equal(new[] { "Di Striker", "Ed Sweeper" }, new[] { s.text("FriendName1"), s.text("FriendName2") });
            // The reopened dialog logs no coroutine start failure.
            Assert.DoesNotContain("couldn't be started", s.log);
        }
    }

    [Fact]
    public void OptionsToggleSoundMusicAndOptIn() {
        using (Session s = new Session()) {
            // DialogClose first dismisses the rewards welcome dialog that a first run shows.
            s.cmd("tap DialogClose", "tap Options");
            Assert.True(s.active("OptionsUI"));
            // A "Selected" suffix on a sprite name marks the chosen side of each toggle.
            System.Func<string, string> sprite = n => s.find(n).GetComponent<SpriteRenderer>().sprite.name;
            Assert.Equal(new[] { "OnSelected", "Off", "OnSelected", "Off" }, new[] { sprite("SoundOn"), sprite("SoundOff"), sprite("MusicOn"), sprite("MusicOff") });
            SFX sfx = s.get<SFX>();
            sfx.playSFX(SFX.Sounds.BUMP);
            s.cmd("tap SoundToggle");
            Assert.False(s.get<Game>().xdata.data.optionsinfo.soundOn);
            // Turning sound off stops the bump effect but leaves the looping march music playing.
            Assert.False(sfx.bump.isPlaying);
            Assert.True(sfx.march.isPlaying);
            Assert.Equal(new[] { "On", "OffSelected" }, new[] { sprite("SoundOn"), sprite("SoundOff") });
            s.cmd("tap MusicToggle");
            Assert.False(sfx.march.isPlaying);
            Assert.Equal(new[] { "On", "OffSelected" }, new[] { sprite("MusicOn"), sprite("MusicOff") });
            int mark = s.log.Length;
            s.cmd("tap MusicToggle");
            // Turning music back on restarts the March loop.
            Assert.Contains("<SOUND> March on SFX (loop)", s.since(mark));
            Assert.True(s.active("OptToggle"));
            s.cmd("tap OptToggle");
            Assert.False(SessionMManager.instance.Opted());
            // The opt-out is stored in PlayerPrefs as the string "False".
            Assert.Equal("False", PlayerPrefs.GetString("sessionm_optin"));
            Assert.Equal(new[] { "On", "OffSelected" }, new[] { sprite("OptOn"), sprite("OptOff") });
            s.cmd("tap DialogClose");
            Assert.False(s.active("OptionsUI"));
            s.cmd("tap NetworkError", "tap Prev");
            // The sound setting still reads off after leaving the scene.
            Assert.False(s.get<Game>().xdata.data.optionsinfo.soundOn);
        }
    }

    [Fact]
    public void RewardsWelcomeOnceThenShowAndClaimEachAchievement() {
        using (Session s = new Session()) {
            Assert.True(SessionMManager.instance.available());
            Assert.True(s.active("SessionMWelcomeUI"));
            SessionMManager.instance.logAction("EasyGoal");
            Engine.run(0.1f);
            Assert.False(s.active("SessionMAchievementUI"));
            // An action that earns an achievement does not pop up its dialog. It raises the badge
            // count to 1.
            Assert.Equal("1", s.text("BadgeCount"));
            // The portal closes the welcome dialog and shows the pending achievement with its
            // points.
            s.cmd("tap SessionMPortal");
            Assert.False(s.active("SessionMWelcomeUI"));
            Assert.True(s.active("SessionMAchievementUI"));
            Assert.Equal("EasyGoal", s.text("AchievementName"));
            Assert.Equal("+25 mPOINTS", s.text("AchievementPoints"));
            s.cmd("tap claimAchievement");
            Assert.Contains("<SESSIONM> claimed EasyGoal +25 mPOINTS", s.log);
            Assert.False(s.active("SessionMAchievementUI"));
            Assert.Equal("", s.text("BadgeCount"));
            // Claiming logs the claim, clears the badge text and disables its icon.
            Assert.False(s.find("BadgeIcon").GetComponent<SpriteRenderer>().enabled);
            SessionMManager.instance.logAction("EasyGoal");
            Engine.run(0.1f);
            // The same action a second time brings up no achievement dialog.
            Assert.False(s.active("SessionMAchievementUI"));

            for (int i = 0; i < 120; i++) { SessionM.GetInstance().LogAction("Action" + i); }
            Engine.run(0.1f);
            // After 120 actions, the badge shows at most "99".
            Assert.Equal("99", s.text("BadgeCount"));
            s.cmd("tap DialogClose");
            // Closing the dialog dismisses the first pending achievement, Action0.
            Assert.Contains("<SESSIONM> dismissed Action0", s.log);

            s.cmd("tap Options", "tap OptToggle", "tap DialogClose");
            int mark = s.log.Length;
            SessionMManager.instance.logAction("HardGoal");
            // After opting out in Options, logAction logs nothing.
            Assert.DoesNotContain("<SESSIONM> action", s.since(mark));

            // A restart keeps the opt-out and the first-run mark.
            Engine.reset();
            // As in Session's constructor, the scenes are registered again after the reset, then
            // scene 0 loads and runs for three seconds.
            Scenes.register();
            Engine.load(0);
            Engine.run(3f);
            Assert.False(SessionMManager.instance.Opted());
            Assert.False(s.active("SessionMWelcomeUI"));
        }
    }

    [Fact]
    public void RewardsAreOffWhileTheSessionIsUnavailable() {
        using (Session s = new Session(start: false)) {
            Engine.load(0);
            Engine.frame();
            // One frame creates the SessionM component. It is disabled before the rest of the
            // start-up runs, which leaves the rewards unavailable.
            s.get<SessionM>().enabled = false;
            Engine.run(3f);
            Assert.False(SessionMManager.instance.available());
            Assert.False(s.active("SessionMPortal"));
            s.cmd("tap Options");
            Assert.False(s.active("OptToggle"));
            SessionMManager.instance.logAction("EasyGoal");
            SessionMManager.instance.showPortal();
            // While unavailable, the portal, the opt toggle, action logging, the portal call and
            // the welcome dialog all stay off.
            Assert.DoesNotContain("<SESSIONM> action", s.log);
            Assert.DoesNotContain("portal opened", s.log);
            Assert.False(s.active("SessionMWelcomeUI"));
        }
    }

    [Fact]
    public void AdsFallBackToAdMobAndRetryAmazon() {
        using (Session s = new Session()) {
            int mark = s.log.Length;
            s.level1();
            string level = s.since(mark);
            // Amazon's failure is logged before AdMob's, so AdMob is the fallback.
            Assert.True(level.IndexOf("<AMAZON> load failed") < level.IndexOf("<ADMOB> load failed"));
            // Counts Amazon's failed loads in the log after a given mark.
            System.Func<int, int> amazonloads = from => System.Text.RegularExpressions.Regex.Matches(s.since(from), "<AMAZON> load failed").Count;
            mark = s.log.Length;
            s.cmd("wait 11");
            Assert.Equal(0, amazonloads(mark));
            s.cmd("wait 1.5");
            // Amazon is retried later than 11 seconds after the mark and no later than 12.5
            // seconds.
            Assert.Equal(1, amazonloads(mark));

            // A Loaded call with a null sender and empty arguments makes AdMob show its ad.
            AdManager.instance.Loaded(null, System.EventArgs.Empty);
            Assert.Contains("<ADMOB> show", s.log);
            mark = s.log.Length;
            s.cmd("wait 50");
            Assert.Equal(0, amazonloads(mark));
            s.cmd("wait 12");
            // Once AdMob has shown, Amazon waits longer than 50 seconds, retrying by 62.
            Assert.Equal(1, amazonloads(mark));

            mark = s.log.Length;
            s.cmd("tap Prev", "wait 20");
            // Leaving the level hides Amazon and then AdMob, in that order, and no retries follow
            // within 20 seconds. Carriage returns are removed so the check holds with either line
            // ending.
            Assert.Contains("<AMAZON> hide\n<ADMOB> hide", s.since(mark).Replace("\r", ""));
            Assert.Equal(0, amazonloads(mark));
        }
    }

    [Fact]
    public void AnalyticsTracksLevelsScoresAndSessions() {
        using (Session s = new Session()) {
            s.cmd("pause", "resume");
            Assert.Contains("<ANALYTICS> session end Session", s.log);
            // Pausing ends the analytics session and resuming starts it again.
            Assert.Contains("<ANALYTICS> session start Session", s.log);
            s.cmd("tap DialogClose", "tap Play", "tap LevelHard");
            // Starting the hard level logs a Start event under HARD with value 0.
            Assert.Contains("<ANALYTICS> event HARD / Start /  = 0", s.log);
            norletia.unity.game.Singleton<AnalyticsManager>.instance.score("HARD", 4321);
            Assert.Contains("<ANALYTICS> event HARD /  / Score = 4321", s.log);
        }
    }

    [Fact]
    public void JumpDataWritesAndReadsItsPairs() {
        using (Session s = new Session(start: false)) {
            JUMPData.putData("gotoLevel", "4");
            // A null value is stored and reads back as an empty string.
            JUMPData.putData("CameraName", null);
            JUMPData.writedata();
            JUMPData.putData("gotoLevel", "1");
            JUMPData.readData();
            // readData replaces the unsaved "1" with the "4" that writedata saved. A key never put
            // reads as null.
            Assert.Equal("4", JUMPData.getData("gotoLevel"));
            Assert.Equal("", JUMPData.getData("CameraName"));
            Assert.Null(JUMPData.getData("missing"));
            Engine.load(0);
            Engine.run(1f);
            // With gotoLevel stored as 4, loading scene 0 leads to MFJ within a second.
            Assert.Equal("MFJ", Application.loadedLevelName);
        }
    }
}
