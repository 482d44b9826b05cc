/*
 * Runs a player piece that reacts to the ball only after onKickBall arms it. Start randomly
 * decides whether the attached DragBopper may be dragged before kickoff and widens its capsule
 * while it can be. onKickBall locks the piece and restores the radius. A ball hit on the front
 * half scales the piece up, sometimes kicks the ball with a random impulse, and sends points and
 * sound events through the EventBus, scoring at most once per ScoreTracker interval. The
 * Model.instance flags hitghost and hitcannon stop or redirect this handling, and collision exit
 * restores the scale.
 */
using UnityEngine;
using norletia.unity.x;
using norletia.unity.game;

namespace norletia.unity.boppers {
	public class Bopper : Dockable {
		
		/// <summary>
		/// Running total for this piece; each scoring hit adds 50 or 100, and the Points event
		/// carries the total, not the increment.
		/// </summary>
		public int point;
		
		/// <summary>
		/// Multipliers applied to originalscale on a front hit: big hits use 3, normal hits 2.
		/// </summary>
		public float bigbopperscale = 3f;
		public float bopperscale = 2f;
		
		private float originalcolliderradius;
		private EventBus eventbus;
		/// <summary>
		/// Gates scoring so that repeated contacts within one interval (1 second by default) add
		/// points only once.
		/// </summary>
		private ScoreTracker scoretracker = new ScoreTracker();
		private Vector3 originalscale; 
		/// <summary>
		/// Captured in Start and written back to Physics.gravity when a cannon hit is handled.
		/// </summary>
		private Vector3 gravity;
		
		/// <summary>
		/// Stays false until onKickBall, so every collision before kickoff is ignored.
		/// </summary>
		protected bool on;
		
		public Bopper() {}
		
		void Start() {
			_Start();				
		}
		
		void OnCollisionEnter(Collision collision) {
			_OnCollisionEnter(collision);
		}

		void OnCollisionExit(Collision collision) {
			_OnCollisionExit(collision);
		}
				
		void OnTriggerExit(Collider other) {
			_OnTriggerExit(other);	
		}
		
		public void onKickBall() {
			_onKickBall();			
		}
		
		private void _Start() {
			this.originalscale = transform.localScale;
			this.gravity = Physics.gravity;

			
			DragBopper drag = GetComponent<DragBopper>();
			
			if (drag != null) {
				
				// Random.Range with ints excludes the upper bound, giving 1..99; the 49 even
				// values make the piece draggable.
				int rand = Random.Range(1, 100);
				
				bool blockbopper = rand % 2 == 0 ? true : false;
				
				drag.setDraggable(blockbopper);
				
				if (!blockbopper) {
					drag.arrows.enabled = false;
				}
				
				// Only draggable pieces are non-kinematic, because DragBopper.grab returns early
				// on a kinematic body.
				rigidbody.isKinematic = !blockbopper;
				
				CapsuleCollider capsule = GetComponent<CapsuleCollider>();
				
				// Saved so _onKickBall can undo the widening to radius 2.
				originalcolliderradius = capsule.radius;
				
				if (drag) {
					capsule.radius = 2;
				}
	
			}		
		
			eventbus = GameObject.FindObjectOfType(typeof(EventBus)) as EventBus;
								
		}
		
		
		private void _OnCollisionEnter(Collision collision) {
						
			if (!on) {
				return;
			}
			
			Ball ball = collision.collider.gameObject.GetComponent<Ball>();
			
			if (ball == null) {
				return;
			}
			
			if (Model.instance.hitghost) { //if first hit is the ghost instance we are in bug state. 
				return;
			}
			
			if (Model.instance.hitcannon) {
				// In the cannon case the piece turns back -45 degrees on X, gravity is restored
				// and the flag is cleared; there is no scoring.
				transform.Rotate(-45, 0, 0);
				Physics.gravity = gravity;
				Model.instance.hitcannon = false;
			} else {
				
				ContactPoint contact = collision.contacts[0];

				Vector3 dir = transform.TransformDirection(Vector3.forward);
				
				Vector3 dist = contact.point - transform.position;
				
				// The dot product is positive only when the contact lies ahead of the piece along
				// its local forward. Example: forward (0,0,1) and a contact 0.5 ahead gives 0.5,
				// which counts as a front hit.
				float dot = Vector3.Dot(dir, dist);
				
				if (dot > 0) {
					
					// Of the values 0..399, the 40 multiples of 10 give a big hit, a 1 in 10
					// chance.
					bool big = Random.Range(0, 400) % 10 == 0 ? true : false;
					
					float scale = big ? bigbopperscale : bopperscale;
					
					this.transform.localScale = Vector3.Scale(this.originalscale, new Vector3(scale, scale, scale));
					
					if (big) {
						// The tilt is -25..24 degrees about Z and the power 10..24, both integers.
						int yvariance = Random.Range(-25, 25);
						int power = Random.Range(10, 25);
						Vector3 axis = Quaternion.Euler(0, 0, yvariance) * dir;
						Vector3 push = axis * power;
						
						// Zeroing the velocity first means the impulse alone sets the ball's new
						// direction and speed.
						ball.rigidbody.velocity = Vector3.zero;
						ball.rigidbody.AddForce(push, ForceMode.Impulse);
					}
					
					// When a hit comes too soon after the last score, only the onBopper or
					// onBigBopper event below still fires.
					if (scoretracker.expired()) {
						this.point += big ? 100 : 50;
						this.eventbus.fire(Boppers.BOPPER_EVENT_POINTS, new Points(this.point));
						this.eventbus.fire(Boppers.BOPPER_EVENT_SCOREPOINT, this.gameObject);
						scoretracker.track();
					}	
					
					// The event names match the public onBopper and onBigBopper methods in
					// Boppers, which play the hit sounds.
					this.eventbus.fire(big ? "onBigBopper" : "onBopper", this);
				}
			}
			

		}
		
		private void _OnCollisionExit(Collision collision) {
			// Restores the scale on any collision exit, not only the ball's.
			this.transform.localScale = this.originalscale;
		}
		
		private void _onKickBall() {			
			this.on = true;
			
			DragBopper drag = GetComponent<DragBopper>();
			
			if (drag != null) {
				drag.setDraggable(false);
				drag.arrows.enabled = false;			
				
				CapsuleCollider capsule = GetComponent<CapsuleCollider>();
				
				capsule.radius = originalcolliderradius;
			}
						
			// Every piece becomes kinematic at kickoff, whether or not it has a DragBopper.
			rigidbody.isKinematic = true;
						
		}
		
		private void _OnTriggerExit(Collider other) {
					
			// Trigger exits are reported only while the ghost state is set.
			if (Model.instance.hitghost) { //we are in bug state. 					
				this.eventbus.fire("onMineGhostExitReset", other);
			} 

		}
		
		
		
				
		/// <summary>
		/// Expiration starts at 0, so the first front hit after the game clock passes 0 scores.
		/// </summary>
		private class ScoreTracker {
			
			private float expiration;
			private float interval = 1;
			
			public ScoreTracker() {}
			
			public float getInterval() {
				return this.interval;
			}
			
			public void setInterval(float seconds) {
				this.interval = seconds;
			}
			
			public void track() {
				this.expiration = Time.time + this.interval;
			}
			
			public bool expired() {
				// The comparison is strict, so a hit exactly at the expiration time does not
				// score.
				return Time.time > this.expiration;
			}
			
		}
		
		
		
		
	}
	
}
