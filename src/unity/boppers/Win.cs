/*
 * Fires onBopperWin when a Ball enters the trigger, then turns off its own BoxCollider, if it has
 * one, so that box raises no further triggers.
 */
using UnityEngine;
using norletia.unity.x;


namespace norletia.unity.boppers
{
	public class Win : MonoBehaviour
	{
		protected EventBus eventbus;


		void Start() { 
			_Start(); 
		}

		void OnTriggerEnter(Collider other) { 
			_OnTriggerEnter(other); 
		}


		void _Start() {
			eventbus = FindObjectOfType<EventBus>();
		}

		void _OnTriggerEnter(Collider other) {
			
			Ball ball = other.GetComponent<Ball>();
			if (ball != null) {		
				
				eventbus.fire("onBopperWin");

				BoxCollider collider = base.GetComponent<BoxCollider>();
				if (collider != null) {
					collider.enabled = false;
				}
								
			}
		}
	}

}
