/*
 * A trigger zone that signals when the ball is in midfield. When a collider with a rigidbody and a
 * Ball enters, it fires onTiltEnabled and shows the optional area object. When one leaves, it
 * fires onTiltDisabled. The area is hidden at Start.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.boppers {
	public class Midfield : MonoBehaviour {
		
		public GameObject area;		
		private EventBus eventbus;
		
		
		public Midfield() {}
		
		void Start() {
			_Start();
		}
		
		void OnTriggerEnter(Collider other) {
			_OnTriggerEnter(other);
		}
		
		void OnTriggerExit(Collider other) {
			_OnTriggerExit(other);
		}
		
		private void _Start() {			
			if (area != null) {
				area.SetActive(false);
			}		

			eventbus = GameObject.FindObjectOfType(typeof(EventBus)) as EventBus;	
		}		
		
		private void _OnTriggerEnter(Collider other) {
			if (other.rigidbody != null) { 				
				Ball ball = other.GetComponent<Ball>();				
				if (ball != null) { 
					this.eventbus.fire("onTiltEnabled");
					if (area != null) {
						area.SetActive(true);
					}			
				} 			    
			} 			
					
		}
		
		private void _OnTriggerExit(Collider other) {
			
			if (other.rigidbody != null) { 				
				Ball ball = other.GetComponent<Ball>();				
				if (ball != null) {
					this.eventbus.fire("onTiltDisabled");
				} 			    
			
				// The area is hidden when any rigidbody leaves the trigger, not only the ball.
				if (area != null) {
					area.SetActive(false);
				}
			} 
		}
		
	}
}
