/*
 * Reports the post itself on the event bus as onHitPost each time a Ball collides with it, once an
 * EventBus was found at Start.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.boppers
{
	public class Post : MonoBehaviour
	{
		private EventBus eventbus;

		void Start() {
			_Start();
		}

		void OnCollisionEnter(Collision collision) { 
			_OnCollisionEnter(collision); 
		}

		
		void _Start() {
			eventbus = FindObjectOfType<EventBus>();
		}

		void _OnCollisionEnter(Collision collision) { 
			Ball ball = collision.collider.gameObject.GetComponent<Ball>();
			if (ball != null && eventbus != null) {		
				eventbus.fire("onHitPost", this);
			}
		}

	}

}
