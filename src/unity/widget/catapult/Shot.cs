/*
 * Ball on a SpringJoint that Arc drags and launches. Start saves the joint's spring and weakens it
 * to .25 while aiming, and pit moves the ball to a point. put restores the spring and launches the
 * ball. not returns the ball to its start position at rest, and freezeball locks its position and
 * rotation.
 */
using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.widget.catapult {
    public class Shot : MonoBehaviour {
        
    	private SpringJoint springjoint;
	    /// <summary>
	    /// The joint's configured strength, used by put to restore the joint and to scale the
	    /// launch.
	    /// </summary>
	    private float spring;
        private Vector3 homev;

        private EventBus eventbus; 

        private void Start() {
            _Start();
		}
		
		private void Update() {
		    _Update();
		}
		
		public void not() {
		    _not();
		}
		
        public void pit(Vector3 p) {
		    _pit(p);
		}

        public void put() {
		    _put();
		}

        public void freezeball() {
		    rigidbody.constraints = RigidbodyConstraints.FreezePositionX
                |RigidbodyConstraints.FreezePositionY
                |RigidbodyConstraints.FreezePositionZ
                |RigidbodyConstraints.FreezeRotation;
		}

// ~

		private void _Start() {
			springjoint = GetComponent<SpringJoint>();
			spring = springjoint.spring;
			springjoint.spring = .25f;
			homev = transform.position;
            eventbus = FindObjectOfType<EventBus>();
		}
		
		private void _Update() {
		}
		
        public void _not() {
            rigidbody.MovePosition(homev);
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }

        private void _pit(Vector3 p) {
		    rigidbody.MovePosition(p);
		}

        private void _put() {
            springjoint.spring = spring;
            detach();
        }

        private void detach() {
            rigidbody.useGravity = true;
            // Launch velocity is the body's current velocity times the spring, e.g. 2 with spring
            // 20 gives 40; Min caps each axis at 75 from above only.
            var fv = springjoint.rigidbody.velocity * spring;
            fv.x = Mathf.Min(fv.x, 75f);
            fv.y = Mathf.Min(fv.y, 75f);
            fv.z = Mathf.Min(fv.z, 75f);
            // Motion is cleared before a VelocityChange force, so the capped vector becomes the
            // new velocity outright.
            springjoint.rigidbody.velocity = Vector3.zero;
            springjoint.rigidbody.angularVelocity = Vector3.zero;
            springjoint.rigidbody.AddForce(fv, ForceMode.VelocityChange);
            // The joint is removed after a quarter second, and the ball then flies free.
            Destroy(springjoint, .25f);
            eventbus.fire("onKickBall");              
        }

    }

}
