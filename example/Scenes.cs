// The host's part of the example: each scene built in code from the game's own components and wired
// as the scene files would wire them (public fields, layers, cameras, animator controllers, prefabs).
// Unity's scene files are not written; art is blank placeholders, sounds are named clips.
using System;
using System.Collections.Generic;
using UnityEngine;
using norletia.unity;
using norletia.unity.x;
using norletia.unity.game;
using norletia.unity.boppers;
using norletia.unity.boppers.units;
using norletia.unity.facebook;
using norletia.unity.freekick;
using norletia.unity.leaderboard;
using norletia.unity.levels;
using norletia.unity.morejargon;
using norletia.unity.options;
using norletia.unity.sessionm;
using norletia.bop.mine;
using norletia.freekick.mine;
using BoppersMines = norletia.unity.boppers.Mines;
using BoppersUnits = norletia.unity.boppers.Units;
using BoppersPost = norletia.unity.boppers.Post;
using GoalWin = norletia.unity.boppers.Win;
using WinSound = norletia.unity.boppers.units.Win;
using PostSound = norletia.unity.boppers.units.Post;
using WinBanner = norletia.unity.boppers.x.units.Win;
using WinGoal = norletia.unity.boppers.x.units.WinGoal;
using Launchpad = norletia.unity.widget.launchpad.Catapult;
using Arc = norletia.unity.widget.catapult.Arc;
using Shot = norletia.unity.widget.catapult.Shot;

/// <summary>
/// Builds each of the five scenes in code; register ties scene numbers to the builder methods
/// below, and Host loads scene 0 by that number. The builders for scenes with objects share one
/// prelude (cameras, production, and in Home and Level1 also managers and services), then add their
/// own views and buttons.
/// </summary>
public static class Scenes {
    /// <summary>
    /// User layer numbers named in register; Host.screen projects an object through the camera
    /// tagged GUICamera only when its layer equals GUI, and through Camera.main otherwise.
    /// </summary>
    public const int GUI = 8, DRAG = 9, WIDGET = 10;

    /// <summary>Configuration's switches; the example sets them from GAME_DEBUG, GAME_VERBOSE and GAME_SERVER.</summary>
    public static bool debug = Environment.GetEnvironmentVariable("GAME_DEBUG") != "0";
    /// <summary>
    /// debug, above, is on unless GAME_DEBUG is exactly "0", so an unset variable turns it on;
    /// verbose works the other way round and is on only for exactly "1".
    /// </summary>
    public static bool verbose = Environment.GetEnvironmentVariable("GAME_VERBOSE") == "1";
    /// <summary>
    /// An unset GAME_SERVER gives STAGE; any other value must spell a ServerType member exactly,
    /// since Enum.Parse is case-sensitive here and an unknown name throws while the class
    /// initializes, before any scene is built.
    /// </summary>
    public static Configuration.ServerType server = (Configuration.ServerType)Enum.Parse(typeof(Configuration.ServerType),
        Environment.GetEnvironmentVariable("GAME_SERVER") ?? "STAGE");

    /// <summary>
    /// How many buttons the current scene has placed; button() takes its grid slot from it, so
    /// every scene builder sets it back to 0 to start its layout at the first slot.
    /// </summary>
    static int buttons;

    /// <summary>
    /// Layers are named first, then each scene number is bound to its builder, then the prefabs
    /// that the server's asset bundles refer to by name.
    /// </summary>
    public static void register() {
        Engine.layer(GUI, "GUI");
        Engine.layer(DRAG, "DRAG");
        Engine.layer(WIDGET, "WIDGET");
        Engine.scene(0, "Start", start);
        Engine.scene(1, "Home", home);
        Engine.scene(2, "Level1", level1);
        Engine.scene(3, "NetworkError", networkerror);
        Engine.scene(4, "MFJ", mfj);
        // What the server's asset bundles name: the units and the hazards.
        Engine.prefab("Cone", go => unitshape(go));
        // Cone and Flag are built alike: a renderer and a solid 1 by 2 by 1 box.
        Engine.prefab("Flag", go => unitshape(go));
        // These three prefabs repeat the event names and points of the Chicken, Bonus and Pump
        // templates that level1 places under Mineables (150, 500, 100), and pass no dockables.
        Engine.prefab("Chicken", go => hazard<Chicken>(go, "onMineChicken", 150, null));
        Engine.prefab("Bonus", go => hazard<Bonus>(go, "onMineBonus", 500, null));
        Engine.prefab("Pump", go => hazard<Pump>(go, "onMinePump", 100, null));
    }

    // ------------------------------------------------------------------ building blocks

    static GameObject obj(string name, Transform parent, float x = 0, float y = 0, float z = 0) {
        // Parent first, then a world position, so x, y and z are world coordinates whatever the
        // parent's own place or rotation.
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Always adds a BoxCollider, whatever T is, and hands back the first T that GetComponent
    /// finds; callers pass BoxCollider and use the result for its gameObject.
    /// </summary>
    static T box<T>(GameObject go, float sx, float sy, float sz, bool trigger = false) where T : Collider {
        BoxCollider c = go.AddComponent<BoxCollider>();
        c.size = new Vector3(sx, sy, sz);
        c.isTrigger = trigger;
        return go.GetComponent<T>();
    }

    /// <summary>A Command on the GUI layer; buttons stand side by side in front of the GUI camera.</summary>
    static GameObject button(string name, Transform parent) {
        // Slot i gives column i % 8 and row i / 8.
        int i = buttons++;
        // Columns run x 1002 to 1016 around the GUI camera at x 1009; the row term parses as (2 *
        // (i / 8)) % 10, so rows are y 4, 2, 0, -2, -4 and wrap back to 4 after 40 buttons.
        // Example: the tenth button, i = 9, stands at (1004, 2, 0).
        GameObject go = obj(name, parent, 1002 + 2 * (i % 8), 4 - 2 * (i / 8) % 10, 0);
        // The GUI layer makes Host.screen use the GUI camera for taps on it.
        go.layer = GUI;
        go.AddComponent<Command>();
        // The collider gives Host.find a reason to prefer this object over another active one of
        // the same name, and gives the tap something to hit.
        box<BoxCollider>(go, 1.5f, 1.5f, 1);
        return go;
    }

    /// <summary>
    /// With the default empty text, show prints the name followed by two quotes.
    /// </summary>
    static TextMesh text(string name, Transform parent, string initial = "") {
        TextMesh t = obj(name, parent).AddComponent<TextMesh>();
        t.text = initial;
        return t;
    }

    /// <summary>
    /// A 1 by 1 texture with a centred pivot; only the name matters, and show prints it as
    /// sprite=NAME.
    /// </summary>
    static Sprite blank(string name) {
        Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>
    /// Without spritename the renderer has no sprite, and show prints only the object's name for
    /// it.
    /// </summary>
    static SpriteRenderer sprite(string name, Transform parent, string spritename = null) {
        SpriteRenderer r = obj(name, parent).AddComponent<SpriteRenderer>();
        if (spritename != null) { r.sprite = blank(spritename); }
        return r;
    }

    static AudioSource sound(GameObject go, string clip) {
        AudioSource a = go.AddComponent<AudioSource>();
        // A one-sample, one-channel clip that stands only for its name.
        a.clip = AudioClip.Create(clip, 1, 1, 44100, false, false);
        return a;
    }

    /// <summary>
    /// triggerstates come in pairs, a trigger then the state it leads to; an odd count reads past
    /// the end and throws, and a repeated trigger keeps its last state. Example: "playIdle",
    /// "PlayIdle" maps the trigger playIdle to the state PlayIdle.
    /// </summary>
    static RuntimeAnimatorController controller(string entry, params string[] triggerstates) {
        Dictionary<string, string> map = new Dictionary<string, string>();
        for (int i = 0; i < triggerstates.Length; i += 2) { map[triggerstates[i]] = triggerstates[i + 1]; }
        return new RuntimeAnimatorController(entry, map);
    }

    static void cameras() {
        // The main camera looks at the field from z -20 with orthographic size 30; the MainCamera
        // tag is what Camera.main finds.
        GameObject main = obj("MainCamera", null, 0, 0, -20);
        main.tag = "MainCamera";
        main.AddComponent<Camera>().orthographicSize = 30;
        // Placed far to the side at x 1009 so the GUI button grid never overlaps the field;
        // Host.screen finds it by the GUICamera tag, so the tag must stay.
        GameObject gui = obj("GUICamera", null, 1009, 0, -10);
        gui.tag = "GUICamera";
        gui.AddComponent<Camera>();
    }

    /// <summary>The managers that keep themselves across scenes; a later scene's copies destroy themselves.</summary>
    static void managers() {
        // All are made at the root; only Home and Level1 call this, so NetworkError and MFJ build
        // no managers of their own.
        obj("UnitsManager", null).AddComponent<UnitsManager>();
        obj("MinesManager", null).AddComponent<MinesManager>();
        obj("AdManager", null).AddComponent<AdManager>();
        obj("AnalyticsManager", null).AddComponent<AnalyticsManager>();
        GameObject sessionm = obj("SessionMManager", null);
        sessionm.AddComponent<SessionM>();
        sessionm.AddComponent<SessionMManager>();
        obj("FBManager", null).AddComponent<FBManager>();
    }

    /// <summary>EventBus and its production object, under which every listener of the scene sits.</summary>
    static Transform production() {
        // EventBus and Inputs sit at the root; only the returned Production transform is the
        // parent for the scene's listeners.
        GameObject p = obj("Production", null);
        obj("EventBus", null).AddComponent<EventBus>().production = p;
        obj("Inputs", null).AddComponent<Inputs>();
        return p.transform;
    }

    static void services(Transform p) {
        GameObject game = obj("Game", p);
        // XData is added to the same object and linked to Game; Host.show reads the score through
        // Game.xdata, so only scenes built with services print a score.
        game.AddComponent<Game>().xdata = game.AddComponent<XData>();
        obj("XService", null).AddComponent<XService>();
        obj("Inventory", null).AddComponent<Inventory>();
        GameObject busy = obj("Busy", p);
        busy.AddComponent<Busy>().ui = obj("BusyOverlay", busy.transform);
        // The overlay starts inactive, so Host.find skips it and show lists it as inactive without
        // its children.
        busy.GetComponent<Busy>().ui.SetActive(false);
        GameObject sfx = obj("SFX", p);
        SFX s = sfx.AddComponent<SFX>();
        s.bump = sound(sfx, "Bump");
        s.march = sound(sfx, "March");
    }

    /// <summary>
    /// states must hold at least four types, in the order idle, fetch, ready, play; fewer throws
    /// and any beyond four are ignored.
    /// </summary>
    static void play(Transform p, params Type[] states) {
        GameObject go = obj("Play", p);
        // The controller starts in PlayIdle, and each lower-case trigger leads to the state of the
        // same name with a capital first letter.
        go.AddComponent<Animator>().runtimeAnimatorController = controller("PlayIdle",
            "playIdle", "PlayIdle", "playFetch", "PlayFetch", "playReady", "PlayReady", "playPlay", "PlayPlay");
        Play play = go.AddComponent<Play>();
        play.stateMachine = go.AddComponent<StateMachine>();
        GameObject[] prefabs = new GameObject[4];
        for (int i = 0; i < 4; i++) {
            // t is declared inside the loop so each prefab's lambda keeps its own type; a lambda
            // reading states[i] would see i after the loop ended, at 4.
            Type t = states[i];
            // Each prefab is registered under its type's name and gets only that component.
            prefabs[i] = Engine.prefab(t.Name, x => x.AddComponent(t));
        }
        play.playIdle = prefabs[0];
        play.playFetch = prefabs[1];
        play.playReady = prefabs[2];
        play.playPlay = prefabs[3];
    }

    /// <summary>
    /// The close button lives inside HelpUI and the opening button under production; HelpUI is left
    /// active here, unlike a dialog's UI.
    /// </summary>
    static void help(Transform p) {
        GameObject go = obj("HelpView", p);
        HelpView h = go.AddComponent<HelpView>();
        h.helpViewUI = obj("HelpUI", go.transform);
        button("HelpClose", h.helpViewUI.transform);
        button("Help", p);
    }

    /// <summary>
    /// Nine entries, each with a name and a score TextMesh; the tab renderers start without
    /// sprites, and the four blanks are the selected and normal sprites for the two tabs.
    /// </summary>
    static void leaderboard(Transform p) {
        GameObject go = obj("LeaderboardView", p);
        LeaderboardView v = go.AddComponent<LeaderboardView>();
        v.DUI = obj("LeaderboardUI", go.transform);
        v.goonline = obj("LeaderboardOffline", v.DUI.transform);
        v.alltimeSR = sprite("AllTimeTab", v.DUI.transform);
        v.todaySR = sprite("TodayTab", v.DUI.transform);
        v.alltimeSel = blank("AllTimeSelected");
        v.alltimeNor = blank("AllTime");
        v.todaySel = blank("TodaySelected");
        v.todayNor = blank("Today");
        v.entries = new BoardEntry[9];
        for (int i = 0; i < 9; i++) {
            GameObject e = obj("Entry" + (i + 1), v.DUI.transform);
            v.entries[i] = e.AddComponent<BoardEntry>();
            v.entries[i].entryname = text("Name" + (i + 1), e.transform);
            v.entries[i].entryscore = text("Score" + (i + 1), e.transform);
        }
        button("ToggleAllTime", v.DUI.transform);
        button("LeaderboardClose", v.DUI.transform);
        button("PlayAgain", v.DUI.transform);
    }

    /// <summary>
    /// The UI starts inactive, so its buttons cannot be found until the dialog is opened, which is
    /// what Host's open command does through DialogOpen. The result is typed Dialog, so callers
    /// cast it back to T.
    /// </summary>
    static Dialog dialog<T>(string name, Transform p) where T : Dialog {
        GameObject go = obj(name, p);
        T d = go.AddComponent<T>();
        d.DUI = obj(name + "UI", go.transform);
        d.DUI.SetActive(false);
        return d;
    }

    // ------------------------------------------------------------------ 0 Start

    static void start() {
        buttons = 0;
        // Start holds only the Configuration, filled from the class's environment switches, and
        // JUMPStart; it has no cameras, managers or buttons.
        GameObject go = obj("Configuration", null);
        Configuration c = go.AddComponent<Configuration>();
        c.debug = debug;
        c.verbose = verbose;
        c.server = server;
        go.AddComponent<JUMPStart>().defaultToSceneOne = true;
    }

    // ------------------------------------------------------------------ 1 Home

    static void home() {
        buttons = 0;
        cameras();
        managers();
        Transform p = production();
        services(p);
        GameObject homego = obj("Home", p);
        Home home = homego.AddComponent<Home>();
        // The rewards button is an ordinary button whose object the Home component also holds.
        home.sessionMButton = button("SessionMPortal", p);
        play(p, typeof(HomeIdle), typeof(HomeFetch), typeof(HomeReady), typeof(HomePlay));
        button("Quit", p);
        button("MoreFromNorletia", p);
        // Several UIs below each hold a button called DialogClose; Host.find returns the first
        // active one of a name, so which one a tap reaches depends on which UI is active.
        button("NetworkError", p);

        GameObject levels = obj("LevelsView", p);
        LevelsView lv = levels.AddComponent<LevelsView>();
        // The levels UI stays active while the options view is built and is switched off only
        // afterwards.
        lv.levelsui = obj("LevelsUI", levels.transform);
        button("LevelEasy", lv.levelsui.transform);
        button("LevelMedium", lv.levelsui.transform);
        button("LevelHard", lv.levelsui.transform);
        button("DialogClose", lv.levelsui.transform);
        button("Play", p);

        GameObject options = obj("OptionsView", p);
        OptionsView ov = options.AddComponent<OptionsView>();
        ov.optionsui = obj("OptionsUI", options.transform);
        // Each switch has an on and an off renderer, and the four blanks are the selected and
        // normal sprites for on and off.
        ov.soundOn = sprite("SoundOn", ov.optionsui.transform);
        ov.soundOff = sprite("SoundOff", ov.optionsui.transform);
        ov.musicOn = sprite("MusicOn", ov.optionsui.transform);
        ov.musicOff = sprite("MusicOff", ov.optionsui.transform);
        ov.optOn = sprite("OptOn", ov.optionsui.transform);
        ov.optOff = sprite("OptOff", ov.optionsui.transform);
        ov.onSel = blank("OnSelected");
        ov.offSel = blank("OffSelected");
        ov.onNor = blank("On");
        ov.offNor = blank("Off");
        button("SoundToggle", ov.optionsui.transform);
        button("MusicToggle", ov.optionsui.transform);
        ov.sessionMOptin = button("OptToggle", ov.optionsui.transform);
        button("DialogClose", ov.optionsui.transform);
        // Options starts hidden, like the levels UI below.
        ov.optionsui.SetActive(false);
        button("Options", p);
        lv.levelsui.SetActive(false);

        help(p);
        leaderboard(p);
        button("Leaderboard", p);

        // dialog returns a Dialog, so the cast restores the view type its fields need.
        SessionMWelcomeView welcome = (SessionMWelcomeView)dialog<SessionMWelcomeView>("SessionMWelcome", p);
        text("WelcomeText", welcome.DUI.transform, "Welcome to rewards!");
        button("DialogClose", welcome.DUI.transform);
        SessionMAchievementView achievement = (SessionMAchievementView)dialog<SessionMAchievementView>("SessionMAchievement", p);
        // The achievement view holds the welcome view as one of its fields.
        achievement.welcome = welcome;
        achievement.nameMesh = text("AchievementName", achievement.DUI.transform);
        achievement.pointsMesh = text("AchievementPoints", achievement.DUI.transform);
        button("claimAchievement", achievement.DUI.transform);
        button("DialogClose", achievement.DUI.transform);
        GameObject badge = obj("SessionMBadge", p);
        SessionMBadgeButton bb = badge.AddComponent<SessionMBadgeButton>();
        bb.badgeMesh = text("BadgeCount", badge.transform);
        // The badge icon starts with a sprite named Badge; the count text starts empty.
        bb.badgeIcon = sprite("BadgeIcon", badge.transform, "Badge");
    }

    // ------------------------------------------------------------------ 2 Level1

    static void unitshape(GameObject go) {
        // Shared by the Cone and Flag prefabs.
        go.AddComponent<MeshRenderer>();
        box<BoxCollider>(go, 1, 2, 1);
    }

    /// <summary>A hazard: its Mineable with the event it fires, a trigger, a renderer and a sound; what its fields need comes with it.</summary>
    static T hazard<T>(GameObject go, string eventName, int point, Dockables dockables) where T : Mineable {
        go.AddComponent<MeshRenderer>();
        // The hazard's collider is a trigger sphere; the units' boxes from unitshape are solid.
        go.AddComponent<SphereCollider>().isTrigger = true;
        T m = go.AddComponent<T>();
        m.eventName = eventName;
        m.point = point;
        // The type tests below run on h, the hazard as a Mineable; each is a separate if, so every
        // branch whose type matches adds its parts.
        Mineable h = m;
        // A chicken gets its body, the Feathers prefab and three clips; every other hazard gets
        // one clip named after its object, e.g. Bonus under Mineables gets a Bonus clip.
        if (h is Chicken) {
            ((Chicken)h).feathers = Engine.prefab("Feathers", x => x.AddComponent<MeshRenderer>());
            GameObject body = obj("ChickenBody", go.transform);
            body.AddComponent<MeshRenderer>();
            ((Chicken)h).chicken = body;
            sound(go, "Chicken_hit1");
            sound(go, "Chicken_cluck1");
            sound(go, "Chicken_cluck2");
        } else {
            sound(go, go.name);
        }
        if (h is Fireworks) { ((Fireworks)h).fireworkDisplay = Engine.prefab("FireworkDisplay", x => x.AddComponent<MeshRenderer>()); }
        // Only level1's Ghost template is given the docks' Dockables; the prefabs registered in
        // register pass null.
        if (h is Ghost) { ((Ghost)h).dockables = dockables; }
        if (h is Poop) { ((Poop)h).poopTexture = new Texture2D(1, 1) { name = "PoopTexture" }; }
        if (h is Referee) {
            // Referee gets a kinematic body and a yellow-card prefab whose animator starts Hidden
            // and goes to Shown on the showyellowcard trigger.
            go.AddComponent<Rigidbody>().isKinematic = true;
            ((Referee)h).refereeYellowCard = Engine.prefab("YellowCard", x =>
                obj("Card", x.transform).AddComponent<Animator>().runtimeAnimatorController = controller("Hidden", "showyellowcard", "Shown"));
        }
        if (h is Spring) { go.AddComponent<Animation>(); }
        if (h is Gopher) {
            GameObject body = obj("GopherBody", go.transform);
            // The gopher's body starts in GopherIdle; peek and idle switch between its two states.
            body.AddComponent<Animator>().runtimeAnimatorController = controller("GopherIdle", "peek", "GopherPeekAnimation", "idle", "GopherIdle");
            ((Gopher)h).gopher = body.transform;
        }
        // Mower also gets a kinematic body, like Referee.
        if (h is Mower) { go.AddComponent<Rigidbody>().isKinematic = true; }
        return m;
    }

    static GameObject ball(string name, Transform p, float x, float y) {
        // The ball's sphere is solid, unlike a hazard's trigger sphere.
        GameObject go = obj(name, p, x, y, 0);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<SphereCollider>();
        go.AddComponent<Ball>();
        go.AddComponent<DragBall>();
        go.AddComponent<SpringJoint>().spring = 20;
        // The same Shot component is what arc() later hands to its Arc, so the ball must exist
        // before its arc.
        go.AddComponent<Shot>();
        return go;
    }

    static GameObject launchpad(string name, Transform p, GameObject projectile, Launchpad.Side side) {
        // The pad is built around the ball's place. Example: BallL at (-12, 25) gives the pad at x
        // -12, its anchor at (-12, 27) and its hit area at (-12, 22, 2).
        Vector3 at = projectile.transform.position;
        GameObject go = obj(name, p, at.x, at.y, 0);
        Launchpad c = go.AddComponent<Launchpad>();
        c.projectile = projectile.transform;
        c.anchor = obj(name + "Anchor", go.transform, at.x, at.y + 2, 0).transform;
        c.arrow = sprite(name + "Arrow", go.transform, "Arrow").transform;
        c.area = sprite(name + "Area", go.transform, "Area").transform;
        GameObject pad = obj(name + "Pad", go.transform, at.x, at.y - 3, 2);
        // The hit area sits on the WIDGET layer with a 10 by 8 box, behind the ball at z 2.
        pad.layer = WIDGET;
        box<BoxCollider>(pad, 10, 8, 1);
        c.arc = pad.transform;
        c.side = side;
        // The cancel mode is RETURN for both pads.
        c.cancel = Launchpad.Cancel.RETURN;
        return go;
    }

    static GameObject arc(string name, Transform p, GameObject ball, float x) {
        // At height 22 and depth 2, on the WIDGET layer, like the launch pads' areas; ArcL stands
        // at x -25, ArcR at x 25.
        GameObject go = obj(name, p, x, 22, 2);
        go.layer = WIDGET;
        box<BoxCollider>(go, 8, 8, 1);
        go.AddComponent<Arc>().shot = ball.GetComponent<Shot>();
        return go;
    }

    static void level1() {
        buttons = 0;
        cameras();
        managers();
        Transform p = production();
        services(p);
        obj("Level1", p).AddComponent<Level1>();
        play(p, typeof(Level1Idle), typeof(Level1Fetch), typeof(Level1Ready), typeof(Level1Play));
        button("Prev", p);
        button("Reset", p);
        button("Reload", p);

        // The players on their docks; the even ones can be dragged along their row.
        GameObject dragfield = obj("DragBopperField", p, 0, 1, 3);
        // A 40 by 30 area on the WIDGET layer at depth 3, behind the docks and players.
        dragfield.layer = WIDGET;
        box<BoxCollider>(dragfield, 40, 30, 1);
        DragBopperField field = dragfield.AddComponent<DragBopperField>();
        GameObject indicator = obj("DragBopperFieldIndicator", p);
        indicator.AddComponent<DragBopperFieldIndicator>().fieldindicator = obj("FieldGlow", indicator.transform);
        GameObject docksgo = obj("Docks", p);
        Docks docks = docksgo.AddComponent<Docks>();
        // Two player textures, named for the two teams.
        docks.playertextures = new Texture[] { new Texture2D(1, 1) { name = "TeamRed" }, new Texture2D(1, 1) { name = "TeamBlue" } };
        // Eight dock places as x, y pairs in four rows; only the first two, at y 10, are marked as
        // the top row. Example: Dock1 at (-6, 10) is top row, Dock3 at (-12, 4) is not.
        float[,] at = { { -6, 10 }, { 6, 10 }, { -12, 4 }, { 0, 4 }, { 12, 4 }, { -6, -2 }, { 6, -2 }, { 0, -8 } };
        for (int i = 0; i < 8; i++) {
            GameObject d = obj("Dock" + (i + 1), docksgo.transform, at[i, 0], at[i, 1], 0);
            d.AddComponent<MeshRenderer>();
            d.AddComponent<Dock>().toprow = i < 2;
        }
        GameObject dockablesgo = obj("Dockables", p);
        // The Dockables parent is turned -90 degrees about x, and each player's local rotation is
        // reset so it shares that turn.
        dockablesgo.transform.rotation = Quaternion.Euler(-90, 0, 0);
        docks.dockables = dockablesgo.AddComponent<Dockables>();
        // Six players for eight docks; Player2, Player4 and Player6 also get a DragBopper with its
        // arrows and the drag field.
        for (int i = 1; i <= 6; i++) {
            GameObject player = obj("Player" + i, dockablesgo.transform);
            player.transform.localRotation = Quaternion.identity;
            player.AddComponent<MeshRenderer>();
            CapsuleCollider capsule = player.AddComponent<CapsuleCollider>();
            capsule.radius = 1;
            // Gravity is off so the players stay where they are placed.
            player.AddComponent<Rigidbody>().useGravity = false;
            player.AddComponent<Bopper>();
            if (i % 2 == 0) {
                DragBopper drag = player.AddComponent<DragBopper>();
                drag.arrows = sprite("Arrows" + i, player.transform, "Arrows");
                drag.dragbopperfield = field;
            }
        }

        // The hazards: one template of each under Mineables, placed on the slots by Mines.
        GameObject minesgo = obj("Mines", p);
        BoppersMines mines = minesgo.AddComponent<BoppersMines>();
        // Seven slot places as x, y pairs, each slot with a renderer and a Mine.
        float[,] slots = { { -18, 12 }, { 18, 12 }, { -18, 0 }, { 18, 0 }, { -15, -12 }, { 15, -12 }, { 0, 16 } };
        for (int i = 0; i < 7; i++) {
            GameObject s = obj("Slot" + (i + 1), minesgo.transform, slots[i, 0], slots[i, 1], 0);
            s.AddComponent<MeshRenderer>();
            s.AddComponent<norletia.unity.boppers.Mine>();
        }
        GameObject mineablesgo = obj("Mineables", p);
        // Turned like Dockables.
        mineablesgo.transform.rotation = Quaternion.Euler(-90, 0, 0);
        mines.mineables = mineablesgo.AddComponent<Mineables>();
        Transform mt = mineablesgo.transform;
        // One template per hazard type, twelve in all; only Ghost is given the docks' Dockables.
        hazard<Bonus>(obj("Bonus", mt), "onMineBonus", 500, null);
        hazard<Cannon>(obj("Cannon", mt), "onMineCannon", 200, null);
        hazard<Chicken>(obj("Chicken", mt), "onMineChicken", 150, null);
        hazard<Fireworks>(obj("Fireworks", mt), "onMineFireworks", 250, null);
        hazard<Ghost>(obj("Ghost", mt), "onMineGhost", 100, docks.dockables);
        hazard<Hole>(obj("Hole", mt), "onMineHole", 50, null);
        hazard<Poop>(obj("Poop", mt), "onMinePoop", 75, null);
        hazard<Pump>(obj("Pump", mt), "onMinePump", 100, null);
        hazard<Referee>(obj("Referee", mt), "onMineReferee", 300, null);
        hazard<Spring>(obj("Spring", mt), "onMineSpring", 125, null);
        hazard<Gopher>(obj("Gopher", mt), "onMineGopher", 400, null);
        hazard<Mower>(obj("Mower", mt), "onMineMower", 350, null);
        obj("Units", p).AddComponent<BoppersUnits>();

        // The two sides: a ball each, kicked by its launch pad or its arc.
        GameObject left = ball("BallL", p, -12, 25);
        GameObject right = ball("BallR", p, 12, 25);
        GameObject catapults = obj("Catapults", p);
        Catapults cs = catapults.AddComponent<Catapults>();
        sound(catapults, "Kick");
        cs.catapultL = launchpad("CatapultL", catapults.transform, left, Launchpad.Side.LEFT);
        cs.catapultR = launchpad("CatapultR", catapults.transform, right, Launchpad.Side.RIGHT);
        GameObject ballfields = obj("Ballfields", p);
        Ballfields bf = ballfields.AddComponent<Ballfields>();
        sound(ballfields, "Whistle");
        bf.BallfieldOnLeft = obj("BallfieldLeft", ballfields.transform);
        bf.BallfieldOnRight = obj("BallfieldRight", ballfields.transform);
        // Each arc takes the Shot of the ball on its side.
        bf.ArcOnLeft = arc("ArcL", ballfields.transform, left, -25);
        bf.ArcOnRight = arc("ArcR", ballfields.transform, right, 25);
        GameObject options = obj("BallfieldOptions", p);
        // The ballfield buttons' UI is left active.
        options.AddComponent<BallfieldOptions>().UI = obj("BallfieldButtons", options.transform);
        button("BallfieldToLeft", options.GetComponent<BallfieldOptions>().UI.transform);
        button("BallfieldToRight", options.GetComponent<BallfieldOptions>().UI.transform);
        button("BallfieldSwitch", options.GetComponent<BallfieldOptions>().UI.transform);
        obj("BallStopper", p, 0, 20, 0).AddComponent<BallStopper>();

        // The goal end and the walls.
        GameObject goalie = obj("Goalie", p, -3, -21, 0);
        // Goalie and Stopper stand at y -21, three units either side of the centre, as trigger
        // boxes on gravity-free bodies.
        box<BoxCollider>(goalie, 2, 2, 4, true);
        goalie.AddComponent<Rigidbody>().useGravity = false;
        Goalie g = goalie.AddComponent<Goalie>();
        // The Goalie holds both balls.
        g.ballonleft = left.GetComponent<Ball>();
        g.ballonright = right.GetComponent<Ball>();
        sound(goalie, "Catch");
        GameObject stopper = obj("Stopper", p, 3, -21, 0);
        box<BoxCollider>(stopper, 2, 2, 4, true);
        stopper.AddComponent<Rigidbody>().useGravity = false;
        stopper.AddComponent<Stopper>();
        GameObject goal = obj("Goal", p, 0, -24, 0);
        // A 10 wide trigger at y -24, just below Goalie and Stopper.
        box<BoxCollider>(goal, 10, 2, 4, true);
        goal.AddComponent<GoalWin>();
        // box returns the collider, so .gameObject adds the component in the same statement;
        // Bottom spans 100 units at y -29.
        box<BoxCollider>(obj("Bottom", p, 0, -29, 0), 100, 2, 4).gameObject.AddComponent<Bottom>();
        box<BoxCollider>(obj("Wall", p, -40, 0, 0), 2, 60, 4).gameObject.AddComponent<Wall>();
        box<BoxCollider>(obj("Post", p, -6, -23, 0), 1, 3, 4).gameObject.AddComponent<BoppersPost>();
        GameObject midfield = obj("Midfield", p, 0, 0, 0);
        // An 80 by 4 trigger across the origin.
        box<BoxCollider>(midfield, 80, 4, 4, true);
        midfield.AddComponent<Midfield>().area = obj("MidfieldArea", midfield.transform);
        obj("Tilt", p).AddComponent<Tilt>();
        GameObject indicators = obj("Indicators", p);
        Indicators ind = indicators.AddComponent<Indicators>();
        // The indicator starts with a sprite named TiltNormal; the three blanks are the sprites it
        // holds for its states.
        ind.tiltIndicator = sprite("TiltIndicator", indicators.transform, "TiltNormal").gameObject;
        ind.tiltnormal = blank("TiltNormal");
        ind.tiltactive = blank("TiltActive");
        ind.tiltdisabled = blank("TiltDisabled");
        GameObject crate = obj("Crate", p, 30, -15, 0);
        // The crate is the only object on the DRAG layer, with a solid 2 unit box.
        crate.layer = DRAG;
        box<BoxCollider>(crate, 2, 2, 2);
        crate.AddComponent<Drag>();

        // Scores, sounds and the round's end.
        GameObject boppers = obj("Boppers", p);
        boppers.AddComponent<Boppers>();
        sound(boppers, "Bopper");
        sound(boppers, "BigBopper");
        GameObject score = obj("Score", p);
        Score sc = score.AddComponent<Score>();
        // Five digit texts, each starting at "0".
        sc.DD10000 = text("DD10000", score.transform, "0");
        sc.DD1000 = text("DD1000", score.transform, "0");
        sc.DD100 = text("DD100", score.transform, "0");
        sc.DD10 = text("DD10", score.transform, "0");
        sc.DD1 = text("DD1", score.transform, "0");
        GameObject spv = obj("ScorePointView", p);
        // The ScorePoint prefab sets both the text and its GameObject.
        spv.AddComponent<ScorePointView>().scorepoint = Engine.prefab("ScorePoint", x => {
            ScorePoint sp = x.AddComponent<ScorePoint>();
            sp.pointtext = text("PointText", x.transform);
            sp.pointtextobject = sp.pointtext.gameObject;
        });
        GameObject number = obj("GameNumber", p);
        GameNumber gn = number.AddComponent<GameNumber>();
        gn.numberUI = obj("GameNumberUI", number.transform);
        gn.number = text("Number", gn.numberUI.transform);
        GameObject over = obj("GameOver", p);
        GameOver go = over.AddComponent<GameOver>();
        go.gameOverUI = obj("GameOverUI", over.transform);
        go.gameOverText = text("GameOverText", go.gameOverUI.transform);
        go.gameOverImage = sprite("GameOverImage", go.gameOverUI.transform);
        button("Next", go.gameOverUI.transform);
        // The game-over UI starts hidden, so its Next button cannot be found until the game shows
        // it.
        go.gameOverUI.SetActive(false);
        GameObject win = obj("WinSound", p);
        win.AddComponent<WinSound>();
        sound(win, "Cheer");
        // WinBanner and WinGoal get an animator that starts Hidden and goes to Shown on the show
        // trigger.
        obj("WinBanner", p).AddComponent<WinBanner>().gameObject.AddComponent<Animator>().runtimeAnimatorController = controller("Hidden", "show", "Shown");
        obj("WinGoal", p).AddComponent<WinGoal>().gameObject.AddComponent<Animator>().runtimeAnimatorController = controller("Hidden", "show", "Shown");
        GameObject postsound = obj("PostSound", p);
        postsound.AddComponent<PostSound>();
        sound(postsound, "Hit");
        GameObject lose = obj("Lose", p);
        lose.AddComponent<Lose>();
        sound(lose, "Boo");
        obj("ScoreKeeper", p).AddComponent<ScoreKeeper>();
        GameObject tv = obj("TVCameras", p);
        TVCameras tvs = tv.AddComponent<TVCameras>();
        GameObject tv1 = obj("TVCamera1", tv.transform);
        tv1.AddComponent<TVCamera>().ID = 1;
        // The one TV camera starts inactive and is listed with TVCameras.
        tv1.SetActive(false);
        tvs.cameras.Add(tv1.GetComponent<TVCamera>());
        GameObject trigger = obj("TVCameraTrigger", p, 0, -18, 0);
        box<BoxCollider>(trigger, 20, 2, 4, true);
        // The trigger's cameraID 1 matches TVCamera1's ID; it spans 20 units at y -18.
        trigger.AddComponent<TVCameraTrigger>().cameraID = 1;

        // Score entry, share and the boards.
        GameObject nhs = obj("NewHighScoreView", p);
        NewHighScoreView v = nhs.AddComponent<NewHighScoreView>();
        sound(nhs, "SoClose");
        v.DUI = obj("ScoreEntry", nhs.transform);
        v.myscoreobj = text("MyScore", v.DUI.transform).gameObject;
        v.usernamemesh = text("UserName", v.DUI.transform);
        button("EnterName", v.DUI.transform);
        button("ScoreSubmit", v.DUI.transform);
        button("ScoreShare", v.DUI.transform);
        // The score entry UI starts hidden.
        v.DUI.SetActive(false);
        // The share success and failure dialogs are plain Dialogs, each with its own DialogClose.
        v.fbsuccess = dialog<Dialog>("ShareSuccess", p);
        button("DialogClose", v.fbsuccess.DUI.transform);
        v.fbfail = dialog<Dialog>("ShareFail", p);
        button("DialogClose", v.fbfail.DUI.transform);
        v.gameOverHole = blank("GameOverHole");
        v.gameOverGoal = blank("GameOverGoal");
        v.gameOverReferee = blank("GameOverReferee");
        v.gameOverSoClose = blank("GameOverSoClose");
        v.gameOverBound = blank("GameOverBound");
        // Level1 builds its own copy of the leaderboard view.
        leaderboard(p);

        FBFriendDialog friends = (FBFriendDialog)dialog<FBFriendDialog>("FBFriendDialog", p);
        friends.category = FBManager.FriendCategory.All;
        friends.share = new FBShare { shareheader = "Come and play with me!", sharelink = "http://www.games.example/website/dropkick/" };
        friends.nofriends = obj("NoFriends", friends.DUI.transform);
        friends.entries = new FBFriendDialogEntry[2];
        for (int i = 0; i < 2; i++) {
            // Friend entries stand at x 30, y 20 and 15, each with an 8 by 3 box so a tap can hit
            // it.
            GameObject e = obj("Friend" + (i + 1), friends.DUI.transform, 30, 20 - 5 * i, 0);
            box<BoxCollider>(e, 8, 3, 1);
            friends.entries[i] = e.AddComponent<FBFriendDialogEntry>();
            friends.entries[i].friendname = text("FriendName" + (i + 1), e.transform);
            friends.entries[i].friendavatar = obj("FriendAvatar" + (i + 1), e.transform);
            friends.entries[i].friendavatar.AddComponent<MeshRenderer>();
        }
        button("DialogClose", friends.DUI.transform);
        help(p);
    }

    // ------------------------------------------------------------------ 3 NetworkError, 4 MFJ

    static void networkerror() {
        // Only cameras, production and the view: no managers or services, so show prints no score
        // here.
        buttons = 0;
        cameras();
        Transform p = production();
        obj("NetworkError", p).AddComponent<NetworkError>();
        button("Prev", p);
    }

    static void mfj() {
        buttons = 0;
        cameras();
        Transform p = production();
        // XService is added on its own, without the rest of services().
        obj("XService", null).AddComponent<XService>();
        GameObject go = obj("MoreFromNorletia", p);
        MoreFromNorletia more = go.AddComponent<MoreFromNorletia>();
        more.gameSprites = new SpriteRenderer[3];
        // Three icon renderers, all starting without a sprite.
        for (int i = 0; i < 3; i++) { more.gameSprites[i] = sprite("GameIcon" + (i + 1), go.transform); }
        more.goonline = obj("MoreOffline", go.transform);
        button("NorletiaGame1", p);
        button("NorletiaGame2", p);
        button("NorletiaGame3", p);
        button("MoreRateThis", p);
        button("MoreBack", p);
        button("GoHome", p);
    }
}
