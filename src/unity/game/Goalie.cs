/*
 * Drives a goalie that moves side to side along the x axis by physics forces and fires a game-over
 * event when a ball touches it. At start it records its position, picks the ball in play from the
 * saved level info, and maps the model's difficulty to its own level. Every half second
 * FixedUpdate runs that level's behaviour: novice does nothing, amateur reverses at random, and
 * expert chases a nearby ball or otherwise oscillates. Hitting a post reverses it, and the
 * ball-field events change which ball is tracked.
 */
using UnityEngine;
using norletia.unity.x;
using norletia.unity.boppers;

namespace norletia.unity.game {
	public class Goalie : MonoBehaviour {
		#region public declarations
		public enum Level {
			NOVICE,
			AMATEUR,
			EXPERT
		};
		public Level level;
		/// <summary>
		/// Magnitude and sign of the sideways push; the sign is the goalie's current direction,
		/// flipped by reverse and oscillate.
		/// </summary>
		public float force = 500.0f;
		public Ball ballonleft;
		public Ball ballonright;
		#endregion
		#region protected declarations
		protected EventBus eventbus = null;
		#endregion
		#region private declarations
		private Vector3 goaliev;
		private float slider;
		/// <summary>
		/// Earliest Time.time at which FixedUpdate acts again; it is set half a second ahead after
		/// each move or post bounce.
		/// </summary>
		private float tick = 0.0f;
		/// <summary>
		/// Cleared once a ball hits, which stops both FixedUpdate and trigger handling for the rest
		/// of the round.
		/// </summary>
		private bool on = false;
		private Ball ball;
		#endregion
		#region constructor
		#endregion
		#region MonoBehaviour
		void Start () {
			_Start();
		}
		void Update () {
			_Update();
		}
		void FixedUpdate () {
			_FixedUpdate();
		}
		void OnTriggerEnter(Collider other) {
			_OnTriggerEnter(other);
		}
		#endregion
		#region public methods
		public void onBallfieldToLeft() {
			_onBallfieldToLeft();
		}
		public void onBallfieldToRight() {
			_onBallfieldToRight();
		}
		public void onBallfieldSwitch() {
			_onBallfieldSwitch();
		}
		#endregion
		#region private methods
		private void _Start() {
			// IMPORTANT: Assume we are goalie on the left side
			goaliev = this.transform.position;
			
			eventbus = (EventBus) FindObjectOfType(typeof(EventBus));
			
			on = true;
			// The ball on the saved side is the one in play.
			Game game = FindObjectOfType<Game>();
			ball = game != null && game.xdata.data.levelinfo != null && game.xdata.data.levelinfo.ballonright ? ballonright : ballonleft;
			switch(Model.instance.level) {
			case Model.Level.EASY:
				level = Level.NOVICE;
				break;
			case Model.Level.MEDIUM:
				level = Level.AMATEUR;
				break;
			case Model.Level.HARD:
				level = Level.EXPERT;
				break;
			default:
				break;
			}
		}
		private void _Update () {	
		}
		private void _FixedUpdate() {
			// higher frequency cpu intensive processing should go into the fixed update
			if(!on || Time.time < tick) return;
			
			switch(level) {
			case Level.NOVICE:
				novice();
				break;
			case Level.AMATEUR:
				amateur();
				break;
			case Level.EXPERT:
				expert();
				break;
			default:
				break;
			}
			tick = Time.time + 0.5f;
		}
		// IMPORTANT: Assumes this is goalie on the left!
		private void _OnTriggerEnter(Collider other) {
			if(!on) return;
			
			Ball ball = other.GetComponent<Ball>();
			if(ball != null) {
				// Freezing every position axis and rotation stops the ball in place, and zeroing
				// the goalie's velocities stops it as well, before the game-over event fires.
				ball.transform.rigidbody.constraints = RigidbodyConstraints.FreezePositionX
								| RigidbodyConstraints.FreezePositionY
								| RigidbodyConstraints.FreezePositionZ
								| RigidbodyConstraints.FreezeRotation;
				this.transform.rigidbody.velocity = Vector3.zero;
				this.transform.rigidbody.angularVelocity = Vector3.zero;
				MineEvent me = new MineEvent();
				me.instanceID = GetInstanceID();
				me.ball = ball;
				eventbus.fire("onBopperGameOver", new BopperGameOver(BopperGameOver.BopperGameOevrCase.GOALIE));
				on = false;
			}
			Post post = other.GetComponent<Post>();
			if(post != null) {
				reverse();
				tick = Time.time + 0.5f;
			}
		}
		private void novice() {
		}
		private void amateur() {
			// The integer Random.Range excludes its upper bound, so dice runs from 1 to 49, and 24
			// of those values are even: a little under half the ticks reverse.
			int dice = Random.Range(1, 50);
			if(dice%2 == 0) {
				reverse();
			}
		}
		private void expert() {
			Vector3 pos = ball.transform.position;
			Vector3 headingv = pos - this.transform.position;
			float distance = headingv.magnitude;
			// Tracks only within 12.5 units: a ball 10 units away is chased, while one 15 units
			// away makes the goalie oscillate.
			if(distance < 12.5f) {
				track(headingv);
			} else {
				oscillate();
			}
		}
		private void track(Vector3 headingv) {
			float distance = headingv.magnitude;
			if(distance > 0) {
				Vector3 directionv = headingv / distance;
				// Only the sign of the x direction matters; a ball exactly level in x leaves force
				// unchanged.
				if(directionv.x < 0) {
					force = -Mathf.Abs(force);
				} else if(directionv.x > 0) {
					force = Mathf.Abs(force);
				}
				
				// Drag controls Vector3.zero;
				this.transform.rigidbody.velocity = Vector3.zero;
				
				Vector3 v = new Vector3(force, 0, 0);
			    this.transform.rigidbody.AddForce(v); 
			}
		}
		private void oscillate() {
			force = -force;
			// Drag controls Vector3.zero;
			this.transform.rigidbody.velocity = Vector3.zero;
			// Oscillation pushes with a quarter of the force, so 500 gives 125, and flips
			// direction on each tick.
			Vector3 v = new Vector3(force/4.0f, 0, 0);
		    this.transform.rigidbody.AddForce(v); 
		}
		private void reverse() {
			force = -force;
			// Drag controls Vector3.zero;
			this.transform.rigidbody.velocity = Vector3.zero;
			Vector3 v = new Vector3(force, 0, 0);
		    this.transform.rigidbody.AddForce(v); 
		}
		private void _onBallfieldToLeft() {
			ball = ballonleft;
		}
		private void _onBallfieldToRight() {
			ball = ballonright;
		}
		private void _onBallfieldSwitch() {
			// Any value other than the left ball, including null, switches to the left ball.
			ball = ball == ballonleft ? ballonright : ballonleft;
		}
		#endregion

	}
}
