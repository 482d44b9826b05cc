/*
 * Delivers a named event as a message broadcast to the production object and all its children,
 * after an optional delay in seconds. Delivery happens in a coroutine, never inside fire itself. A
 * null name is ignored, and with no production object or no receiver the event is dropped.
 */
using System.Collections;
using UnityEngine;

namespace norletia.unity.x {
public class EventBus : MonoBehaviour {

    public GameObject production;

    public EventBus() {}

    public void fire(string name) { _fire(name, null, 0f); }
    public void fire(string name, Object o) { _fire(name, o, 0f); }
    public void fire(string name, Object o, float delay) { _fire(name, o, delay); }

    private void _fire(string name, Object o, float delay) {
        if (name == null) { return; }
        StartCoroutine(coFire(name, o, delay));
    }

    private IEnumerator coFire(string name, Object o, float delay) {
        yield return new WaitForSeconds(delay);
        if (production != null)  {
            production.BroadcastMessage(name, o, SendMessageOptions.DontRequireReceiver);
        }
    }
}
}
