/*
 * Pushes the ball off a bopper it rests on. A collision with any object that has a Bopper
 * component starts a timer, and after more than three seconds of contact the ball gets an impulse
 * and the timer restarts. Leaving the bopper, or a bopper game-over event, stops the pushes.
 */
using UnityEngine;
using norletia.unity.game;

namespace norletia.unity.boppers
{
	public class Ball : MonoBehaviour {

		private bool hitbopper = false;
		private float hitbopperstarttime;

		public Ball() : base() {
		}


/*-------------------------------------------------------------------------*/
//   u n i t y
		void Start() {
		}   

		
		void Update() {
			_Update();
		}

		void OnCollisionEnter(Collision collision) {
			_OnCollisionEnter(collision);
		}    
		
		void OnCollisionExit(Collision collision) {
			_OnCollisionExit(collision);
		} 


/*-------------------------------------------------------------------------*/
//   e v e n t s
		public void onBopperGameOver() {
			_onBopperGameOver();
		}


/*-------------------------------------------------------------------------*/
//   p r i v a t e	
		private void _Start() {
		}
		
		private void _Update() {
			if(hitbopper) {
				if((Time.time - hitbopperstarttime) > 3.0f) {
				    Vector3 fwd = transform.forward;
					// Reflects straight down off the plane whose normal is the ball's forward to
					// get the push direction; with forward (0,1,0) that gives (0,1,0), which is
					// scaled to (0,30,0).
					Vector3 corner = Vector3.Reflect(new Vector3(0,-1,0), fwd);
					Vector3 corner2 = Vector3.Scale(corner, new Vector3(30,30,30));
					Debug.DrawLine(corner, corner2);
					rigidbody.AddForce(corner2, ForceMode.Impulse);
					// Resetting the start time makes the push repeat every three seconds while
					// contact lasts, rather than on every frame.
					hitbopperstarttime = Time.time;
				}
			}	
		}	
		
		private void _OnCollisionEnter(Collision collision) {
			Bopper b = collision.collider.gameObject.GetComponent<Bopper>();
			if(b != null) {
				hitbopper = true;	
				hitbopperstarttime = Time.time;
			}
		}		
		
		private void _OnCollisionExit(Collision collision) {
			Bopper b = collision.collider.gameObject.GetComponent<Bopper>();
			if(b != null) {
				hitbopper = false;	
			}
		}	
		
		private void _onBopperGameOver() {
			hitbopper = false;	
		}
	}
}
