/*
 * Spring-joint dragging for a bopper, confined to its row. A grab works only after
 * setDraggable(true), which Bopper sets at random before kickoff and clears at kickoff. A grab
 * unfreezes the hit body except for rotation and Z, enlarges the capsule and fires the
 * show-indicator event. While the button is held, the helper follows the cursor only while
 * DragBopperField reports the pointer inside the field; otherwise the bopper's local Z is clamped.
 * On release the body is stopped and frozen again, the radius restored, the indicator hidden and
 * the position clamped.
 */
using UnityEngine;
using System.Collections;
using norletia.unity.x;

namespace norletia.unity.boppers {
	
	[RequireComponent(typeof(Rigidbody))]
	public class DragBopper : MonoBehaviour
	{
		
		public float maxDistance = 100.0f;
		
		public float spring = 1500.0f;
		public float damper = 1.0f;
		public float drag = 5.0f;
		public float angularDrag = 5.0f;
		public float distance = 0.5f;
		
		public bool attachToCenterOfMass = true;
		
		/// <summary>
		/// Bopper disables this renderer when the piece is not draggable, and again at kickoff.
		/// </summary>
		public SpriteRenderer arrows;			// row arrows
		
		public DragBopperField dragbopperfield;			// boundary of row
		private CapsuleCollider capsulecollider;		// bopper collider		
		private SpringJoint springJoint;				// bopper spring
		private float normalradius;						// bopper normal radius
		
		private bool draggable;					// bopper draggable on or off
		
		private EventBus eventbus;
		
		public DragBopper() {}
		
		void Reset () {
			_Reset();	
		}
	
		void Start() {
			_Start();
		}
	
		void OnMouseDown() {
			_OnMouseDown();
		}
		
		public void setDraggable(bool _draggable) {
			_setDraggable(_draggable);
		}

		private void _Reset() {
			maxDistance = 100.0f;
			spring = 1500.0f;
			damper = 5.0f;
			drag = 5.0f;
			angularDrag = 5.0f;
			distance = 0.5f;
			attachToCenterOfMass = true;
			// Editor Reset gives the body mass 5, drag 1 and no gravity.
			rigidbody.mass = 5;
			rigidbody.drag = 1;
			rigidbody.angularDrag = 1;			
			rigidbody.useGravity = false;
			rigidbody.isKinematic = false; 
			rigidbody.useGravity = false;
			rigidbody.interpolation = RigidbodyInterpolation.None;
			rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
		}
		
		private void _Start() {
			
			// Fully frozen until grabbed; grab loosens the constraints and release refreezes them.
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
						
			this.capsulecollider = (CapsuleCollider)gameObject.transform.GetComponent(typeof(CapsuleCollider));
			// Example: a radius of 0.5 becomes 0.675 while held (×1.35) and returns to 0.5 on
			// release.
			this.normalradius = capsulecollider.radius;

			
			this.eventbus = GameObject.FindObjectOfType(typeof(EventBus)) as EventBus;
		}
						
		private void _OnMouseDown() {	
			grab();
			
		}
		
		private void grab() {
			if(!this.draggable) {
				return;
			}
			
			Camera mainCamera = getCamera();
			
			RaycastHit hit;
			// A mask of 1 limits the grab ray to layer 0, and a miss leaves the hit rigidbody
			// null.
			int mask = 1;
						
			if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit, maxDistance, mask)) {
			}
			
			if (!hit.rigidbody || hit.rigidbody.isKinematic) {
				return;
			}
			
			// While held the body can move only along X and Y; rotation and Z stay frozen.
			hit.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;

			

			if (!springJoint) {
				GameObject go = new GameObject(name + ".Drag");
				Rigidbody body = go.AddComponent<Rigidbody>();				
				body.isKinematic = true;				
				springJoint = go.AddComponent<SpringJoint>();
			}

			springJoint.transform.position = hit.point;
			
			if (attachToCenterOfMass) {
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
			
			capsulecollider.radius = normalradius * 1.35f;
				
			// The event name matches DragBopperFieldIndicator's public show method.
			this.eventbus.fire("onDragBopperFieldIndicatorShow");
			
			StartCoroutine(DragObject(hit.distance));
		}
		
		IEnumerator DragObject (float distance)
		{						
			float oldDrag = springJoint.connectedBody.drag;
			float oldAngularDrag = springJoint.connectedBody.angularDrag;
			
			springJoint.connectedBody.drag = drag;
			springJoint.connectedBody.angularDrag = angularDrag;
			
			Camera cam = getCamera();		
			
			while (Input.GetMouseButton (0)) {				
				
				// Outside the field the helper stays where it was, and only the bopper's local Z
				// is clamped.
				if(this.dragbopperfield.isWithinDragBopperField()) {					
						
					Ray ray = cam.ScreenPointToRay (Input.mousePosition);
					springJoint.transform.position = ray.GetPoint(distance);
				} else {
					resetBopperPosition();
				}	
				
				yield return null;			
			}
			
			if (springJoint.connectedBody) {
				
				springJoint.connectedBody.drag = oldDrag;
				springJoint.connectedBody.angularDrag = oldAngularDrag;
				
				// Velocities are zeroed so the piece stays exactly where it was released.
				springJoint.connectedBody.velocity = Vector3.zero;
				springJoint.connectedBody.angularVelocity = Vector3.zero;
	
				springJoint.connectedBody.constraints = RigidbodyConstraints.FreezeAll;
				
				springJoint.connectedBody = null;
			}
			
			capsulecollider.radius = normalradius;
			
			this.eventbus.fire("onDragBopperFieldIndicatorDisappear");
			
			// One last clamp, so the resting position is inside the row limits.
			resetBopperPosition();
		}
		
		private void resetBopperPosition() {
		   	Vector3 position = this.gameObject.transform.localPosition;
			// Clamps local Z to -17.75..14.75. Example: z = 16 becomes 14.75, while z = 3 is left
			// unchanged.
			if (position.z > 14.75f) {
	    		position.z = 14.75f; 	    		
	    		this.gameObject.transform.localPosition = position;		    	
		    } else if (position.z < -17.75f) {
		    	position.z = -17.75f;
		    	this.gameObject.transform.localPosition = position;
		    }	    		
		    
		}
		
		private Camera getCamera() {
			// Uses a Camera on this object if present, otherwise Camera.main.
			if (camera) {
				return camera;
			}
			
			return Camera.main;
		}
		
		private void _setDraggable(bool _draggable) {
			this.draggable = _draggable;
		}
		
		
	}
	
}
