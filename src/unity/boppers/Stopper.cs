/*
 * Moves a blocker along x with random pushes and ends the round when a ball reaches it. Every half
 * second FixedUpdate may flip the sign of force and push the other way, and touching a Post also
 * flips and pushes. A ball entering the trigger is frozen in place, the blocker is stopped, a
 * GOALIE game over fires, and the blocker stays idle after that.
 */
using UnityEngine;
using System;
using norletia.unity.x;
using norletia.unity.game;


namespace norletia.unity.boppers
{

	public class Stopper : MonoBehaviour
	{
		protected EventBus eventbus;

		private float slider;

		public float force = 500;

		private float tick;

		private bool on;


		void Start() { 
			_Start(); 
		}

		void FixedUpdate() { 
			_FixedUpdate(); 
		}

		void OnTriggerEnter(Collider other) { 
			_OnTriggerEnter(other); 
		}

		void _Start() {
			eventbus = FindObjectOfType<EventBus>();
			on = true;
		}

		void _FixedUpdate() {

			if (!on || Time.time < tick) {
				return;
			}

			// The int range excludes 50, so values run from 1 to 49; the 24 even values reverse
			// the push, about a 49 percent chance per check.
			int rangen = UnityEngine.Random.Range(1, 50);

			if ((rangen) % 2 == 0) {
				force = -force;

				transform.rigidbody.velocity = Vector3.zero;
				Vector3 forcevector = new Vector3(force, 0, 0);
				transform.rigidbody.AddForce(forcevector);
			} 

			tick = Time.time + .5f;

		}


		void _OnTriggerEnter(Collider other) {

			if (!on) {
				return;
			}

			
			Ball ball = other.GetComponent<Ball>();
			if (ball != null) {		
				ball.transform.rigidbody.constraints = RigidbodyConstraints.FreezePositionX|RigidbodyConstraints.FreezePositionY|RigidbodyConstraints.FreezePositionZ|RigidbodyConstraints.FreezeRotation;
				transform.rigidbody.velocity = Vector3.zero;
				transform.rigidbody.angularVelocity =  Vector3.zero;

				MineEvent evtdata = new MineEvent();
				evtdata.instanceID = GetInstanceID();
				evtdata.ball = ball;
				eventbus.fire("onBopperGameOver", new BopperGameOver(BopperGameOver.BopperGameOevrCase.GOALIE));
				on = false;
			}


			Post post = other.GetComponent<Post>();
			if (post != null) {		
				force = -force;

				transform.rigidbody.velocity = Vector3.zero;
				Vector3 forcevector = new Vector3(force, 0, 0);
				transform.rigidbody.AddForce(forcevector);

				tick = Time.time + .5f;
			}


		}
	}

}
