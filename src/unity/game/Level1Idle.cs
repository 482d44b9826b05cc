/*
 * First play state: it fires onBusy on the event bus and then moves straight to the fetch state.
 */
using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.game {
public class Level1Idle : PlayState {

    private EventBus eventbus;

    private void Awake() {
        _Awake();
    }

    private void Start() {
        _Start();
    }

    private void _Awake() {
        eventbus = FindObjectOfType<EventBus>();
    }

    private void _Start() {
        eventbus.fire("onBusy");
        invoke(Play.State.playFetch);
    }
}

}
