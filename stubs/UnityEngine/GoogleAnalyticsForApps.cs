// Stand-in for the GoogleAnalyticsForApps tracker. There is no analytics service here: each hit
// prints a line.
using UnityEngine;

public class GoogleAnalyticsForApps {
    public GoogleAnalyticsForApps(string trackingid, string appname, string appid, string appversion, MonoBehaviour owner) {}

    public void TrackAppview(string screen) { Debug.Log("<ANALYTICS> appview " + screen); }

    public void TrackEvent(string category, string action, string label, int value) {
        Debug.Log("<ANALYTICS> event " + category + " / " + action + " / " + label + " = " + value);
    }

    public void TrackSession(bool start, string name) { Debug.Log("<ANALYTICS> session " + (start ? "start " : "end ") + name); }
}
