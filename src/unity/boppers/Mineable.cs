/*
 * Fires a named event when a ball touches this object's trigger while armed, then disarms until
 * the next kick re-arms it through onKickBall. The Game reference is found in Awake and the
 * EventBus in Start, so triggers, points and game-over reports need Start to have run first. Most
 * entry points forward to a private worker; the game-over hook is the one virtual worker and is
 * left empty for subclasses.
 */
using UnityEngine;
using norletia.unity.x;
using norletia.unity.game;

namespace norletia.unity.boppers
{
	public class Mineable : MonoBehaviour
	{
		public string eventName;
		public int point;

		protected EventBus eventbus;
		/// <summary>
		/// Armed flag: each kick sets it and one fired event clears it, so a kick yields at most
		/// one mine event.
		/// </summary>
		protected bool on;
		
		protected Game game;


		void Awake() { 
			_Awake(); 
		}

		public virtual void Start() { 
			_Start(); 
		}

		/// <summary>
		/// While the ghost flag is set, any collider sends a reset event carrying that collider,
		/// and the armed check is skipped.
		/// </summary>
		void OnTriggerEnter(Collider other) { 
			if (Model.instance.hitghost) {
				eventbus.fire("onMineGhostExitReset", other);
			} else {
				_OnTriggerEnter(other);
			}	
		}


		protected void playSound() { 
			_playSound(); 
		}

		protected void stopSound() { 
			_stopSound(); 
		}

		public void onKickBall() { 
			_onKickBall(); 
		}
	
		public void onBopperGameOver() { 
			_onBopperGameOver(); 
		}

		protected void bopperPoint() { 
			_bopperPoint(); 
		}

		protected void bopperScorePoint() { 
			_bopperScorePoint(); 
		}

		protected void bopperGameOver(BopperGameOver.BopperGameOevrCase gameovercase) { 
			_bopperGameOver(gameovercase); 
		}


		void _Awake() {

			this.game = FindObjectOfType<Game>();
		}
		
		void _Start() {
			eventbus = FindObjectOfType<EventBus>();
		}

		void _OnTriggerEnter(Collider other) { 

			if (!on) {
				return;
			}

			Ball ball = other.GetComponent<Ball>();
			if (ball != null) {
				if (eventName != null) {
					MineEvent evtdata = new MineEvent();
					evtdata.instanceID = GetInstanceID();
					evtdata.ball = ball;
					eventbus.fire(eventName, evtdata);
					on = false;
				}			
			}
		}

		/// <summary>
		/// Plays only the first AudioSource on the object, while stopSound stops every one of them.
		/// </summary>
		void _playSound() {
			if (this.game.xdata.data.optionsinfo.soundOn) {
				AudioSource audio = GetComponent<AudioSource>();
				if (audio != null) {
					audio.Play();
				}
			}
		}

		void _stopSound() {
			AudioSource[] sounds = GetComponents<AudioSource>();
			if (sounds != null) {
				foreach (AudioSource sound in sounds) {
					sound.Stop();
				}
			}
		}

		void _onKickBall() {
			on = true;
		}
	
		protected virtual void _onBopperGameOver() {
			// noop
		}

		void _bopperPoint() {
			eventbus.fire("onBopperPoints", new Points(point));
		}

		void _bopperScorePoint() {
			eventbus.fire("onBopperScorePoint", gameObject);
		}

		void _bopperGameOver(BopperGameOver.BopperGameOevrCase gameovercase) {
			eventbus.fire("onBopperGameOver", new BopperGameOver(gameovercase));
		}
	}

}
