/*
 * Carries a press's duration in seconds as the payload EventBus sends.
 */
using UnityEngine;

namespace norletia.unity.x {
public class CommandInfo : Object {
    public float timePressed;
    public CommandInfo() {}
}
}
