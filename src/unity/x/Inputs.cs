/*
 * Turns mouse or touch input into InputDown, InputUp and InputExit messages for objects under the
 * pointer. Each frame it maps left-button or touch phases to begin, move and end, then runs two
 * independent raycasts. One goes from the camera tagged GUICamera against the GUI layer and tracks
 * the pressed GUI object between frames; the other goes from the main camera against the DRAG
 * layer and reports only presses. A single press can therefore reach both a GUI object and a
 * draggable one.
 */
using UnityEngine;

namespace norletia.unity.x {
public class Inputs : MonoBehaviour {

    public bool GUI = true;
    public bool DRAG = true;

    public bool multiTouch;

    GameObject activeguigameobject;
    bool touchscreendevice;

    const int BEG = 1;
    const int MOV = 2;
    const int END = 3;

    public Inputs() {}

    private void Start() { _Start(); }
    private void Update() { _Update(); }

    private void _Start() {
        // Only Android and iPhone players read touches; every other platform, including the
        // editor, uses the mouse.
        touchscreendevice = (Application.platform == RuntimePlatform.Android) ||
                            (Application.platform == RuntimePlatform.IPhonePlayer);
        activeguigameobject = null;
    }

    private void _Update() {
        if (touchscreendevice) {
            if (Input.touchCount > 0) {
                touching(Input.touches);
            }
        } else {
            // Down is checked first, so the press frame yields a begin rather than a move.
            if (Input.GetMouseButtonDown(0)) {
                touched(Input.mousePosition, BEG);
            } else if (Input.GetMouseButton(0)) {
                touched(Input.mousePosition, MOV);
            } else if (Input.GetMouseButtonUp(0)) {
                touched(Input.mousePosition, END);
            }
        }
    }

    private void touching(Touch[] touches) {
        // Stationary and cancelled touches send nothing.
        foreach (Touch touch in touches) {
            switch (touch.phase) {
            case TouchPhase.Began : {
                touched(touch.position, BEG); break;
            }
            case TouchPhase.Moved : {
                touched(touch.position, MOV); break;
            }
            case TouchPhase.Ended : {
                touched(touch.position, END); break;
            }}
            // This break leaves the loop, so without multiTouch only the first touch in the array
            // is handled.
            if (multiTouch == false) {
                // only support one finger pointer touches
                break;
            }
        }
    }

    private void touched(Vector3 touchv, int action) {

        if (GUI) {
            // First see if we've hit an object on the GUILayer
            Camera CAM = null;
            // The first camera tagged GUICamera is used; with none, or an inactive one, the GUI
            // pass is skipped.
            foreach (Camera camera in Camera.allCameras) {
                if ("GUICamera".Equals(camera.tag)) {
                    CAM = camera;
                    break;
                }
            }

            if (CAM != null && CAM.gameObject.activeInHierarchy) {
                RaycastHit guihit = new RaycastHit();
                int guilayermask = 1 << LayerMask.NameToLayer("GUI");
                Ray guihitray = CAM.ScreenPointToRay(touchv);
                bool guihitflag = Physics.Raycast(guihitray, out guihit, 25, guilayermask);
                if (guihitflag) {
                    // HIT
                    activeguigameobject = guihit.transform.gameObject;
                    // A move over a GUI object sends nothing; it only keeps that object as the
                    // active one.
                    switch (action) {
                    case BEG:
                        activeguigameobject.SendMessage("InputDown", SendMessageOptions.DontRequireReceiver);
                        break;
                    case END:
                        activeguigameobject.SendMessage("InputUp", SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                } else {
                    // MISS
                    if (activeguigameobject != null) {
                        // Leaving the object during a move sends InputExit. A release or new press
                        // away from it just forgets the object without sending InputUp, so a
                        // Command released off itself never fires.
                        switch (action) {
                        case MOV:
                            activeguigameobject.SendMessage("InputExit", SendMessageOptions.DontRequireReceiver);
                            break;
                        }
                        activeguigameobject = null;
                    }
                }
            }
        }

        if (DRAG) {
            // Second see if we've hit an object on the DragLayer
            Camera CAM = Camera.main;
            if (CAM != null && CAM.gameObject.activeInHierarchy) {
                RaycastHit draghit = new RaycastHit();
                int draglayermask = 1 << LayerMask.NameToLayer("DRAG");
                Ray draghitray = CAM.ScreenPointToRay(touchv);
                // Both passes cast rays only 25 units long.
                bool draghitflag = Physics.Raycast(draghitray, out draghit, 25, draglayermask);
                if (draghitflag) {
                    GameObject draggo = draghit.transform.gameObject;
                    switch (action) {
                    case BEG:
                        draggo.SendMessage("InputDown", SendMessageOptions.DontRequireReceiver);
                        break;
                    }
                }
            }
        }
    }
}
}
