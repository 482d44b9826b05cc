/*
 * Gives a pressed object visual feedback and turns a completed press into a named event. Inputs
 * sends InputDown, InputExit and InputUp as messages. A press enlarges the object, and sliding off
 * restores it and cancels the press. A release that still counts fires "on" plus the object's name
 * through the EventBus, along with how long the press lasted.
 */
using UnityEngine;

namespace norletia.unity.x {
public class Command : MonoBehaviour {

    public float scale = 1.05f;
    public bool oneShot;

    private EventBus eventbus;

    private Vector3 normalv;
    private Vector3 hilitev;

    private float starttime;
    private bool expended;
    private bool hilite;

    public Command() {}

    private void Awake() { _Awake(); }
    private void Start() { _Start(); }
    private void Update() { _Update(); }

    public void InputDown() { _InputDown(); }
    public void InputExit() { _InputExit(); }
    public void InputUp() { _InputUp(); }

    private void _Awake() {
        normalv = transform.localScale;
        // With scale 1.05 and a local scale of (2, 2, 2), the highlight scale is (2.1, 2.1, 2.1).
        hilitev = new Vector3(normalv.x * scale, normalv.y * scale, normalv.z * scale);
        eventbus = FindObjectOfType<EventBus>();
    }

    private void _Start() {
        expended = false;
    }

    private void _Update() {}

    private void _InputDown() {
        // Once a one-shot command has fired, presses are ignored, so hilite stays false and
        // InputUp fires nothing.
        if (expended) { return; }
        hilite = true;
        transform.localScale = hilitev;
        starttime = Time.time;
    }

    private void _InputExit() {
        transform.localScale = normalv;
        hilite = false;
    }

    private void _InputUp() {
        transform.localScale = normalv;

        if (hilite) {
            CommandInfo info = new CommandInfo();
            info.timePressed = Time.time - starttime;
            if (eventbus != null) {
                eventbus.fire("on" + name, info);
            }
            if (oneShot) {
                expended = true;
            }
        }

        hilite = false;
    }
}
}
