/*
 * Message carried by onCamera events that names a camera ID and whether to switch it on.
 */
using System;

using UnityEngine;

namespace norletia.unity.game {

public class TVCameraControl : UnityEngine.Object {
    public int cameraID;
    public bool on;
}

}
