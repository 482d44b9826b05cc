/*
 * Drag-to-launch control for a projectile. Update reads the first touch or the left mouse button
 * into an Inputs record, and FixedUpdate replays that record through dn, mv and up. A press that
 * raycasts onto the arc starts a drag. Each move puts the projectile on the arc point at its
 * starting depth, aims and fades the arrow, and recomputes the force. A release during a drag
 * launches once and marks the catapult spent. With timed set, holding still builds potential that
 * scales the force and quickens the arrow's blinking.
 */
using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.widget.launchpad {
	public class Catapult : MonoBehaviour {
	
		public UnityEngine.Transform projectile;
		public UnityEngine.Transform anchor;
		public UnityEngine.Transform arrow;
		public UnityEngine.Transform area;
		public UnityEngine.Transform arc;
        /// <summary>
        /// LEFT negates the arrow yaw computed in put.
        /// </summary>
        public Side side;
        public Cancel cancel;
        /// <summary>
        /// When true, holding still multiplies the force by 1 to 3 and makes the arrow blink.
        /// </summary>
        public bool timed;

        private Vector3 projectilehome;
        private EventBus eventbus;
		private int layermask;

        private readonly Inputs inputs = new Inputs();
        private readonly Timer timer = new Timer();
		private Color arrowcolor = new Color(0,0,0,1);
		private Vector3 forcev = Vector3.zero;
		/// <summary>
		/// True from a press on the arc until the next release; mv and kik depend on it.
		/// </summary>
		private bool drag;
		/// <summary>
		/// Starting z of the projectile; put keeps the projectile at this depth whatever the hit
		/// point's z.
		/// </summary>
		private float pz;

        /// <summary>
        /// Means no arc hit since the last press; it is compared by value against real hit points.
        /// </summary>
        private static Vector3 lasthitpointnilv = new Vector3(-99999, -99999, -99999);
		private Vector3 lasthitpoint = lasthitpointnilv;

        private bool on = true;
        /// <summary>
        /// Set by kik and never cleared, so the catapult fires once and Update stops reading input.
        /// </summary>
        private bool spent;

        private readonly Blinker blinker = new Blinker();

		private void Start() {
			_Start();
		}

		private void Update() {
			_Update();
		}		
		
		private void FixedUpdate() {
			_FixedUpdate();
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
        	eventbus = FindObjectOfType<EventBus>();
			layermask = 1 << LayerMask.NameToLayer("WIDGET");
			
			// The projectile has no gravity and no collider until kik launches it.
			projectile.rigidbody.useGravity = false;
			projectilehome = projectile.position;
			pz = projectile.position.z;
			((SphereCollider)projectile.collider).enabled = false;
			
			arrowcolor = ((SpriteRenderer)arrow.renderer).color;
			arrowcolor.a = .25f;
			((SpriteRenderer)arrow.renderer).color = arrowcolor;

			forcev = Vector3.zero;

            drag = false;
            on = true;
            spent = false;
        }

		private void _FixedUpdate() {
            // Inputs are acted on in the physics step, where MovePosition and AddForce are used,
            // in down, move, up order.
            if (!Inputs.nil(inputs.dnv)) {
                dn(inputs.dnv);
            }
            if (!Inputs.nil(inputs.mvv)) {
                mv(inputs.mvv);
            }
            if (!Inputs.nil(inputs.upv)) {
                up(inputs.upv);
            }
		}

        private void _Update() {
            if (!on || spent) {
                return;
            }
            input();
            catapultanimation();
        }

        private void input() {
            // Fields left unset this frame keep the sentinel, so FixedUpdate skips those events.
            inputs.reset();
            bool isup = true;
            if (Input.touchCount > 0) {
                Touch touch = Input.touches[0];
                switch (touch.phase) {
                    case TouchPhase.Began:
                        inputs.dnv = touch.position;
                        isup = false;
                        break;
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        inputs.mvv = touch.position;
                        isup = false;
                        break;
                }
            }
            else if (Input.GetMouseButtonDown(0)) {
                inputs.dnv = Input.mousePosition;
                isup = false;
            }
            else if (Input.GetMouseButton(0)) {
                inputs.mvv = Input.mousePosition;
                isup = false;
            }
            // Every frame with no press or hold counts as a release, including touch Ended and
            // frames with no input; up ignores it unless a drag is open.
            if (isup) {
                inputs.upv = Vector3.zero;
            }
        }

		private void catapultanimation() {
			if (timed && drag) {
				var p = timer.getPotential();
				// With no potential the arrow is forced visible, so an earlier blink cannot leave
				// it hidden.
				if (p == 0) {
					arrow.renderer.enabled = true;
				}
				blinker.setPotential(p);
				if (blinker.tick() && p > 0) {
					arrow.renderer.enabled = !arrow.renderer.enabled;
				}
			}
			else {
				arrow.renderer.enabled = true;
			}
		}

        private void dn(Vector3 touchv) {
            RaycastHit info = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(touchv);
            bool hit = Physics.Raycast(ray, out info, 100f, layermask);
            // Only a hit on the arc starts a drag, but any press resets the timer and the last
            // hit.
            if (hit && info.transform == arc) {
                drag = true;
            }
            timer.reset();
            lasthitpoint = lasthitpointnilv;
        }

        private void mv(Vector3 touchv) {
            if (!drag) {
                return;
            }
            RaycastHit info = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(touchv);
            bool hit = Physics.Raycast(ray, out info, 100f, layermask);
            if (hit && info.transform == arc) {
				timer.tick(info.point);
                put(info.point);
                lasthitpoint = info.point;
            }
            else if (lasthitpoint != lasthitpointnilv) {
				timer.tick(lasthitpoint);
                put(lasthitpoint);
            }
        }

        private void up(Vector3 touchv) {
            if (drag) {
                arrow.renderer.enabled = true;
                kik();
            }
            drag = false;
        }

        private void put(Vector3 point) {
            Vector3 v = point;
            v.z = pz;
            projectile.rigidbody.MovePosition(v);
            
            // Angle lies in 0..180; a projectile straight below the anchor gives 180 - 135 = 45
            // degrees of yaw, or -45 on the LEFT side.
            float ang = Vector3.Angle(projectile.position - anchor.position, Vector3.up);
            ang = ang - 135f;
            if (side == Side.LEFT) {
                ang = -ang;
            }
            arrow.localEulerAngles = new Vector3(90f, ang, 0f);  
            
            // Pull is clamped to 0..10, so alpha runs 0 to 1; 4 units gives .4.
            float d = Vector3.Distance(projectile.position, anchor.position);
            d = Mathf.Min(d, 10);
            d = Mathf.Max(d, 0);
            arrowcolor.a = d / 10f;
            ((SpriteRenderer)arrow.renderer).color = arrowcolor;
            
            // Force points at the anchor with length distance times clamped distance, e.g. 4 units
            // away gives 16.
            forcev = (anchor.position - projectile.position) * d;
			
			if (timed) {
				// Potential times .35 is clamped to 1..3: potential 2 gives 1, 5 gives 1.75, 9
				// gives 3.
				var m = Mathf.Clamp(timer.getPotential() * .35f, 1f, 3f);
				forcev = forcev * m;
			}
        }

        private void kik() {
            // Unparenting stops the projectile following the catapult after launch.
            projectile.transform.parent = null;
            projectile.rigidbody.useGravity = true;
            // Acceleration mode ignores mass; for one physics step it adds force times the step to
            // velocity, e.g. 16 × 25 at a 0.02 step is 8 units per second.
            projectile.rigidbody.AddForce(forcev * 25f, ForceMode.Acceleration);
            ((SphereCollider)projectile.collider).enabled = true;
            ((SpriteRenderer)area.renderer).color = new Color(1,1,1,.65f);
            arrow.renderer.enabled = false;
            arrow.gameObject.SetActive(false);
            area.renderer.enabled = false;
            eventbus.fire("onKickBall");
            spent = true;
        }

        private void bak() {
            arrowcolor.a = .25f;
            ((SpriteRenderer)arrow.renderer).color = arrowcolor;
            if (cancel == Cancel.RETURN) {
            	projectile.rigidbody.MovePosition(projectilehome);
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

        /// <summary>
        /// RETURN makes bak move the projectile back home; ABANDON leaves it in place.
        /// </summary>
        public enum Cancel {
            RETURN, ABANDON
        }

        public enum Side {
            LEFT, RIGHT
        }

        /// <summary>
        /// Pointer events of one frame; the sentinel means the event did not happen, and zero in
        /// upv means release.
        /// </summary>
        private class Inputs {
            public Vector3 dnv;
            public Vector3 mvv;
            public Vector3 upv;
            private static Vector3 nilv = new Vector3(-99999, -99999, -99999);
            public static bool nil(Vector3 v) {
                return v == nilv;
            }
            public void reset() {
                dnv = nilv;
                mvv = nilv;
                upv = nilv;                
            }
        }

        private class Timer {
			
			private static Vector3 nilv = new Vector3(-99999,-99999,-99999);
			/// <summary>
			/// Ten still samples at one per half second reach the cap after about five seconds.
			/// </summary>
			private static float cap = 10f;
			
            private Vector3 prevposv = nilv;
            private float potential;
            private float tock;

            public void reset() {
                prevposv = nilv;
                potential = 0;
            }

            /// <summary>
            /// Samples at most every half second: a move over .25 units drops potential to 0,
            /// otherwise it grows by one up to the cap.
            /// </summary>
            public void tick(Vector3 posv) {
                // The first sample after a reset is compared with itself, so it counts as still.
                if (prevposv == nilv) {
                    prevposv = posv;
                }
                if (Time.time > tock) {
                    var d = Vector3.Distance(prevposv, posv);
                    if (d > .25f) {
                        reset();
                    }
                    else {
                        potential++;
						if (potential > cap) {
							potential = cap;						
						}
                    }
                    prevposv = posv;
                    tock = Time.time + .5f;
                }
            }

			public float getPotential() {
			    return potential;
			}
			
        }

		private class Blinker {
		
		    private float lastpotential;
			private float interval;
			private float tock;
			
			public bool tick() {
				var blink = false;
				if (Time.time > tock) {
					blink = true;
					tock = Time.time + interval;
				}
				return blink;
			}
			
			public void setPotential(float p) {
                if (lastpotential != p) {
				    // Interval shrinks as potential grows: 0 gives .8 s, 4 gives .5 s, 10 gives
				    // .05 s.
				    this.interval = .05f + ((10f - p) * .075f);
                    lastpotential = p;
                }
			}
		}
		
	}

}
