/*
 * Reports a ball reaching the bottom: on a collision with an object that has a rigidbody and a
 * Ball, it fires BOPPER_EVENT_BALLHITBOTTOM with that ball through the EventBus found in Start.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.boppers {
	public class Bottom : MonoBehaviour {
		
        private EventBus eventbus;
		
		public Bottom() {}
		
		void Start() {
			_Start();
		}
		
		void OnCollisionEnter(Collision collision) {
			_OnCollisionEnter(collision);
		}
		
		private void _Start() {
            eventbus = GameObject.FindObjectOfType(typeof(EventBus)) as EventBus;			
		}
		
		private void _OnCollisionEnter(Collision collision) {
			
			Collider otherObj = collision.collider;					
			// Colliders without a rigidbody are skipped before the Ball lookup.
			if (otherObj.rigidbody != null) { 				
				Ball ball = otherObj.GetComponent<Ball>();				
				if (ball != null) { 
					
					this.eventbus.fire(Boppers.BOPPER_EVENT_BALLHITBOTTOM, ball);
					
				} 			    
			} 									
			
		}
		
	}
	
}
