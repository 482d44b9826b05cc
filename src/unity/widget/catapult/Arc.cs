/*
 * Each frame the pointer is raycast against the WIDGET layer, and a press counts only when it
 * lands on this object's own collider. Moves then call Shot.pit with the point under the pointer,
 * and the release calls Shot.put. After one release the arc expires, and every later press is
 * ignored. onBusy and onHelp clear the on flag and onFree and onHelpClose set it, suspending all
 * input in between.
 */
using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.widget.catapult {
	/// <summary>
	/// Drag surface for Shot. A press on this collider moves the ball, and release fires it once.
	/// Input is read in Update, so no press or release of a frame is missed, with touch preferred
	/// over mouse.
	/// </summary>
	public class Arc : MonoBehaviour {
	
		public Shot shot;
    
        public bool on = true;
    
        /// <summary>
        /// Mask for the WIDGET layer; for example, layer 8 gives 1 &lt;&lt; 8 = 256, so raycasts
        /// see only that layer.
        /// </summary>
        private int layermask;
		/// <summary>
		/// True from a press on this collider until its release; mv and up do nothing without it.
		/// </summary>
		private bool within;
        /// <summary>
        /// Set at the first launch and never cleared.
        /// </summary>
        private bool expired;
		/// <summary>
		/// Last point on this collider under the pointer, reused when the pointer slides off so the
		/// ball stays where it was.
		/// </summary>
		private Vector3 lasthitpoint;

		private void Start() {
			_Start();
		}

		private void Update() {
			_Update();
		}

		public void onBusy() {
			_onBusy();
		}

		public void onFree() {
			_onFree();
		}

		public void onHelp() {
			_onHelp();
		}

		public void onHelpClose() {
			_onHelpClose();
		}

// ~

        private void _Start() {
			layermask = 1 << LayerMask.NameToLayer("WIDGET");
            within = false;
            on = true;
		}

        private void _Update() {
            if (!on) {
                return;
            }
            // The mouse is read only in frames with no touch, so one press is not handled twice.
            if (!touch()) {
                mouse();
            }
		}

		private void _onBusy() {
		    on = false;
		}

		private void _onFree() {
		    on = true;
		}

		private void _onHelp() {
		    on = false;
		}

		private void _onHelpClose() {
		    on = true;
		}

        private bool touch() {
            bool istouch = false;
            if (Input.touchCount > 0) {
                Touch touch = Input.touches[0];
                switch( touch.phase ){
                    case TouchPhase.Began:
                        dn(touch.position);
                        break;
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        mv(touch.position);
                        break;
                    case TouchPhase.Ended:
                        up(touch.position);
                        break;
                }
                // Any touch counts, even in a phase not handled above, so the mouse is skipped
                // that frame.
                istouch = true;
            }
            return istouch;
        }

        private void mouse() {
            // GetMouseButton is also true in the frame of the press, so testing the press first
            // keeps it from also counting as a move.
            if (Input.GetMouseButtonDown(0)) {
                dn(Input.mousePosition);
            }
            else if (Input.GetMouseButton(0)) {
                mv(Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0)) {
                up(Input.mousePosition);
            }  
        }

        private void dn(Vector3 touchv) {
            if (expired) {
                return;
            }
            RaycastHit info = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(touchv);
            bool hit = Physics.Raycast(ray, out info, 100f, layermask);
            // The hit must be this object's own transform, not just any WIDGET collider.
            if (hit && info.transform == transform) {
                shot.pit(info.point);
                lasthitpoint = info.point;
                within = true;
            }
        }

        private void mv(Vector3 touchv) {
            if (!within) {
                return;
            }
            RaycastHit info = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(touchv);
            bool hit = Physics.Raycast(ray, out info, 100f, layermask);
            if (hit && info.transform == transform) {
                shot.pit(info.point);
                lasthitpoint = info.point;
            }
            else {
                shot.pit(lasthitpoint);
            }
        }

        private void up(Vector3 touchv) {
            if (!within) {
                return;
            }
            // The release position is not raycast; the ball launches from where the last move left
            // it.
            shot.put();
            within = false;
            expired = true;
        }

	}

}
