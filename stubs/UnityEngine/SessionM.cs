// Stand-in for the SessionM rewards SDK for Unity (SessionM, SessionMEventListener, SessionState,
// IAchievementData). There is no rewards service here. SessionM is a component that the scene holds;
// once started its session reports STARTED, each logged action unlocks an achievement named after it,
// and the achievement shown is presented, claimed or dismissed. Each call prints a line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum SessionState { STOPPED, PARTIAL, STARTED }

public interface IAchievementData {
    string GetName();
    int GetMpointValue();
}

public static class SessionMEventListener {
    public delegate void OnSessionStateChanged(SessionState state);
    public delegate void OnSessionError(int code, string description);
    public delegate void OnUnclaimedAchievementDataUpdated(IAchievementData achievementData);

    public static event OnSessionStateChanged NotifySessionStateChanged;
    public static event OnSessionError NotifySessionError;
    public static event OnUnclaimedAchievementDataUpdated NotifyUnclaimedAchievementDataUpdated;

    internal static void stateChanged(SessionState state) { if (NotifySessionStateChanged != null) { NotifySessionStateChanged(state); } }
    internal static void unlocked(IAchievementData achievement) { if (NotifyUnclaimedAchievementDataUpdated != null) { NotifyUnclaimedAchievementDataUpdated(achievement); } }
}

public class SessionM : MonoBehaviour {
    class Achievement : IAchievementData {
        public string name;
        public int points;
        public bool presented;
        public bool claimed;
        public string GetName() { return name; }
        public int GetMpointValue() { return points; }
    }

    static SessionM instance;

    /// <summary>The mPOINTS that each unlocked achievement is worth.</summary>
    public int mpointsPerAchievement = 25;

    readonly List<Achievement> achievements = new List<Achievement>();
    readonly List<string> actions = new List<string>();
    Achievement shown;
    SessionState state = SessionState.STOPPED;

    public static SessionM GetInstance() { return instance; }

    void Awake() {
        if (instance == null) { instance = this; }
    }

    void Start() {
        if (instance != this || state == SessionState.STARTED) { return; }
        state = SessionState.STARTED;
        Debug.Log("<SESSIONM> session " + state);
        SessionMEventListener.stateChanged(state);
    }

    public void LogAction(string action) {
        actions.Add(action);
        Debug.Log("<SESSIONM> action " + action);
        if (achievements.Any(a => a.name == action)) { return; }
        Achievement unlocked = new Achievement { name = action, points = mpointsPerAchievement };
        achievements.Add(unlocked);
        Debug.Log("<SESSIONM> achievement unlocked " + action);
        SessionMEventListener.unlocked(unlocked);
    }

    public int GetUnclaimedAchievementCount() { return achievements.Count(a => !a.claimed); }

    public void NotifyPresented() {
        shown = achievements.FirstOrDefault(a => !a.claimed && !a.presented);
        if (shown != null) { shown.presented = true; }
        Debug.Log("<SESSIONM> presented " + (shown == null ? "nothing" : shown.name));
    }

    public void NotifyClaimed() {
        if (shown == null) { return; }
        shown.claimed = true;
        Debug.Log("<SESSIONM> claimed " + shown.name + " +" + shown.points + " mPOINTS");
        shown = null;
    }

    public void NotifyDismissed() {
        if (shown == null) { return; }
        Debug.Log("<SESSIONM> dismissed " + shown.name);
        shown = null;
    }

    /// <summary>
    /// This stub only prints a line; the SDK opens its rewards portal over the game.
    /// </summary>
    public void ShowPortal() { Debug.Log("<SESSIONM> portal opened"); }
}
