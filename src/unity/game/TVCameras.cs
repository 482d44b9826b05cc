/*
 * Handles onCamera messages by switching the matching listed camera's GameObject on or off.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.game {

public class TVCameras : MonoBehaviour {
    public List<TVCamera> cameras = new List<TVCamera>();

    public TVCameras() {
    }

    public void onCamera(UnityEngine.Object o) {
        _onCamera(o);
    }

    private void _onCamera(UnityEngine.Object o) {
        try {
            // A payload that is not a TVCameraControl throws here and is logged instead of
            // propagated.
            var cameracontrol = (TVCameraControl) o;
            // Find returns the first match, so with duplicate IDs only the earliest entry is
            // toggled; an unknown ID changes nothing.
            var target = cameras.Find(x => x.ID == cameracontrol.cameraID);
            if (target != null) {
                target.gameObject.SetActive(cameracontrol.on);
            }
        }  
        catch (Exception ex) {
            DBG.m(ex);
        } 
    }

}

}
