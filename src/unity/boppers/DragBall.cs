/*
 * Lets the player pull a rigidbody with the mouse through a spring joint. On a click, a ray under
 * the cursor tests layer 0. If it hits a non-kinematic rigidbody, a kinematic helper object
 * holding a SpringJoint is created once, reused, and connected to that body. A coroutine then
 * moves the helper along the camera ray each frame while the left button is held, then restores
 * the body's drag and disconnects it. off blocks later grabs.
 */
using UnityEngine;
using System.Collections;

namespace norletia.unity.boppers {
	
	[RequireComponent(typeof(Rigidbody))]
	public class DragBall : MonoBehaviour
	{
		
		/// <summary>
		/// Length of the grab raycast.
		/// </summary>
		public float maxDistance = 100.0f;
		
		public float spring = 1500.0f;
		public float damper = 1.0f;
		public float drag = 5.0f;
		public float angularDrag = 5.0f;
		/// <summary>
		/// Used as the joint's maxDistance; the coroutine's own parameter of the same name is a
		/// different value, the grab depth.
		/// </summary>
		public float distance = 0.5f;
		
		public bool attachToCenterOfMass = true;
		/// <summary>
		/// When false, the body's velocity and spin are zeroed on release so it cannot be thrown.
		/// </summary>
		public bool flingable = true;
		public float xSpan = 2.5f;
		
		private SpringJoint springJoint;
		private bool on;
		
		public DragBall() {}
		
		/// <summary>
		/// Unity calls Reset in the editor; it sets damper to 5, unlike the field initializer's 1.
		/// </summary>
		void Reset () {
			_Reset();	
		}
	
		void Start() {
			_Start();
		}
	
		void OnMouseDown() {
			_OnMouseDown();
		}
		
		public void off() {
			_off();
		}

		private void _Reset() {
			maxDistance = 100.0f;
			spring = 1500.0f;
			damper = 5.0f;
			drag = 5.0f;
			angularDrag = 5.0f;
			distance = 0.5f;
			attachToCenterOfMass = true;
			rigidbody.isKinematic = false;
			rigidbody.interpolation = RigidbodyInterpolation.None;
			rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
		}
		
		private void _Start() {		
			this.on = true;							
		}
		
		private void _OnMouseDown() {
			grab();	
		}
		
		private void grab() {
			
			if (!this.on) {
				return;
			}
			
			Camera mainCamera = getCamera();
			
			RaycastHit hit;
			// A mask of 1 selects only layer 0.
			int mask = 1;
						
			if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit, maxDistance, mask)) {
			}
			
			// On a miss the hit is left default, so its rigidbody is null and the grab ends here.
			if (!hit.rigidbody || hit.rigidbody.isKinematic) {
				return;
			}
			
			if (!springJoint) {
				// The helper is named after this object plus ".Drag", and is kept in springJoint
				// for later grabs.
				GameObject go = new GameObject(name + ".Drag");
				Rigidbody body = go.AddComponent<Rigidbody>();
				body.isKinematic = true;
				
				springJoint = go.AddComponent<SpringJoint>();
				springJoint.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;				
			}
			
			springJoint.transform.position = hit.point;
			
			if (attachToCenterOfMass) {
				// The body's center of mass is taken to world space, then into the helper's local
				// space, so the joint pulls at that point.
				Vector3 anchor = transform.TransformDirection (hit.rigidbody.centerOfMass) + hit.rigidbody.transform.position;
				anchor = springJoint.transform.InverseTransformPoint(anchor);
				springJoint.anchor = anchor;
			}
			else {
				springJoint.anchor = Vector3.zero;	
			}
			
			
			springJoint.spring = spring;
			springJoint.damper = damper;
			springJoint.maxDistance = distance;
			springJoint.connectedBody = hit.rigidbody;
			
			// Passing the hit distance keeps the helper at the grab depth along each new mouse
			// ray.
			StartCoroutine(DragObject(hit.distance));
		}
		
		IEnumerator DragObject (float distance)
		{						
			// The body's drag is saved so the heavier drag used while dragging can be undone on
			// release.
			float oldDrag = springJoint.connectedBody.drag;
			float oldAngularDrag = springJoint.connectedBody.angularDrag;
			
			springJoint.connectedBody.drag = drag;
			springJoint.connectedBody.angularDrag = angularDrag;
			
			Camera cam = getCamera();		
			
			// One iteration per frame until the left button is released.
			while (Input.GetMouseButton (0)) {								
				Ray ray = cam.ScreenPointToRay (Input.mousePosition);
				springJoint.transform.position = ray.GetPoint(distance);
				yield return null;			
			}
			
			// Guards against the connected body having gone away during the drag.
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
			
		private Camera getCamera() {
			// Uses a Camera on this object if there is one, otherwise Camera.main.
			if (camera) {
				return camera;
			}
			
			return Camera.main;
		}
								
		private void _off() {
			on = false;	
		}	
		
	}
	
}
