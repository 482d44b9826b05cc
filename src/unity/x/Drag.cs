/*
 * Drags a non-kinematic rigidbody on the DRAG layer with a spring joint that follows the pointer.
 * Inputs sends InputDown when a press begins over a DRAG-layer object. InputDown raycasts from the
 * camera, attaches the joint of a reused kinematic helper body to the hit body, and starts a
 * coroutine. While the left mouse button is held, the coroutine moves the helper along the pointer
 * ray each frame; on release it restores the body's drag and detaches it.
 */
using System.Collections;
using UnityEngine;

namespace norletia.unity.x {

[RequireComponent (typeof(Rigidbody))]
public class Drag : MonoBehaviour {

    public float maxDistance = 100;
    public float spring = 1500;
    public float damper = 1;
    public float drag = 5;
    public float angularDrag = 5;
    public float distance = 0.5f;
    public bool attachToCenterOfMass = true;
    public bool flingable = true;

    SpringJoint springJoint;

    public Drag() {}

    private void Reset() { _Reset(); }
    public void InputDown() { _InputDown(); }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; RequireComponent
    /// guarantees that the rigidbody configured here exists.
    /// </summary>
    private void _Reset() {
        maxDistance = 100;
        spring = 1500;
        damper = 5;
        drag = 5;
        angularDrag = 5;
        distance = 0.5f;
        attachToCenterOfMass = true;

        rigidbody.isKinematic = false;
        rigidbody.interpolation = RigidbodyInterpolation.None;
        rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
    }

    private void _InputDown() {
        Camera cam = getCamera();
        RaycastHit hit;
        int mask = 1 << LayerMask.NameToLayer("DRAG");
        bool ok = Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, maxDistance, mask);
        // Misses, hits without a rigidbody and kinematic bodies are ignored, since the spring
        // cannot move them.
        if (!ok || !hit.rigidbody || hit.rigidbody.isKinematic) { return; }

        // The helper is created on the first drag and reused afterwards.
        if (!springJoint) {
            GameObject go = new GameObject(name + ".Drag");
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            springJoint = go.AddComponent<SpringJoint>();
        }

        springJoint.transform.position = hit.point;
        if (attachToCenterOfMass) {
            Vector3 anchor = transform.TransformDirection(hit.rigidbody.centerOfMass) + hit.rigidbody.transform.position;
            // The joint anchor is in the helper's local space, so the world point is converted
            // into it.
            anchor = springJoint.transform.InverseTransformPoint(anchor);
            springJoint.anchor = anchor;
        } else {
            springJoint.anchor = Vector3.zero;
        }

        springJoint.spring = spring;
        springJoint.damper = damper;
        springJoint.maxDistance = distance;
        springJoint.connectedBody = hit.rigidbody;

        StartCoroutine(DragObject (hit.distance));
    }

    /// <summary>
    /// The parameter hides the field of the same name: it is the hit distance, so a body hit 3
    /// units away is held 3 units along the current ray, while the field sets the joint's
    /// maxDistance.
    /// </summary>
    IEnumerator DragObject(float distance) {
        float oldDrag = springJoint.connectedBody.drag;
        float oldAngularDrag = springJoint.connectedBody.angularDrag;
        springJoint.connectedBody.drag = drag;
        springJoint.connectedBody.angularDrag = angularDrag;
        Camera cam = getCamera();

        while (Input.GetMouseButton(0)) {
            Ray ray = cam.ScreenPointToRay (Input.mousePosition);
            springJoint.transform.position = ray.GetPoint(distance);
            yield return null;
        }

        if (springJoint.connectedBody) {
            springJoint.connectedBody.drag = oldDrag;
            springJoint.connectedBody.angularDrag = oldAngularDrag;
            if (!flingable) {
                springJoint.connectedBody.velocity = Vector3.zero;
                springJoint.connectedBody.angularVelocity = Vector3.zero;
            }
            springJoint.connectedBody = null;
        }
    }

    Camera getCamera() {
        if (camera) {
            return camera;
        } else {
            return Camera.main;
        }
    }
}
}
