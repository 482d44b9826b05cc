/*
 * Trigger volume that watches for a Ball. When a Ball enters, it fires onCamera on the event bus
 * with a TVCameraControl asking for this trigger's camera ID to be switched on. Leaving the volume
 * does nothing, so the camera stays on until something else turns it off.
 */
using UnityEngine;

using norletia.unity.x;
using norletia.unity.boppers;

namespace norletia.unity.game {
public class TVCameraTrigger : MonoBehaviour {

    public int cameraID;

    private EventBus eventbus;

    private void Start() {
        _Start();
    }

    private void OnTriggerEnter(Collider other) {
        _OnTriggerEnter(other);
    }

    private void OnTriggerExit(Collider other) {
        _OnTriggerExit(other);
    }

    private void _Start() {
        eventbus = FindObjectOfType<EventBus>();
    }

    private void _OnTriggerEnter(Collider other) {
        Ball ball = other.GetComponent<Ball>();
        // Colliders without a Ball component are ignored.
        if (ball != null) {
            var camerafocus = new TVCameraControl();
            camerafocus.cameraID = this.cameraID;
            camerafocus.on = true;
            eventbus.fire("onCamera", camerafocus);
        }
    }
    private void _OnTriggerExit(Collider other) {
    }
}

}
