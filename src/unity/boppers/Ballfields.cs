using UnityEngine;
using norletia.unity.game;
using norletia.unity.widget.catapult;

namespace norletia.unity.boppers
{
	/// <summary>
	/// Keeps exactly one of the left and right fields active and stores the side in
	/// levelinfo.ballonright, which Start reads back.
	/// </summary>
	public class Ballfields : MonoBehaviour {

		public GameObject BallfieldOnLeft;
		public GameObject BallfieldOnRight;

		private AudioSource clip;

		public GameObject ArcOnLeft;
		public GameObject ArcOnRight;

		protected Game game;

		public Ballfields() : base() {
		    
		}

/*-------------------------------------------------------------------------*/
//   u n i t y
		void Awake() {
			_Awake();
		}

		void Start () {
			_Start();
		}


/*-------------------------------------------------------------------------*/
//   e v e n t s
		public void onBallfieldToLeft() {
			_onBallfieldToLeft();
		}

		public void onBallfieldToRight() {
			_onBallfieldToRight();
		}

		public void onBallfieldSwitch() {
			_onBallfieldSwitch();
		}

		public void onKickBall() {
			_onKickBall();
		}


/*-------------------------------------------------------------------------*/
//   p r v   i m p l	
		private void _Awake() {
			clip = this.GetComponent<AudioSource>();
			// Resolved in Awake so game is set before Start reads it.
			this.game = GameObject.FindObjectOfType<Game>();
		}
		
		private void _Start() {
			// check xdata
			bool ballonright = false;
			// Falls back to the left field when levelinfo is missing or reading it throws.
			try {
				ballonright = this.game.xdata.data.levelinfo != null ? this.game.xdata.data.levelinfo.ballonright : false;	
			} catch(System.Exception e) {
				norletia.unity.x.DBG.m(e);
			}
			
			BallfieldOnLeft.SetActive(!ballonright);
			BallfieldOnRight.SetActive(ballonright);
		}
			
		private void _onBallfieldToLeft() {
			// Unlike Start, this requires game and levelinfo to be non-null.
			this.game.xdata.data.levelinfo.ballonright = false;
			BallfieldOnLeft.SetActive(true);
			BallfieldOnRight.SetActive(false);
			// Sets on for this side's Arc; the kick deactivates both arc objects.
			Arc arc = ArcOnLeft.GetComponent<Arc>();
			arc.on = true;
		}
		
		private void _onBallfieldToRight() {
			this.game.xdata.data.levelinfo.ballonright = true;
			BallfieldOnLeft.SetActive(false);
			BallfieldOnRight.SetActive(true);
			Arc arc = ArcOnRight.GetComponent<Arc>();
			arc.on = true;
		}
		
		/// <summary>
		/// Switches from the side shown to the other. Catapults hears the same event and changes the
		/// stored side too, so the side shown is read rather than the stored one.
		/// </summary>
		private void _onBallfieldSwitch() {
			if(BallfieldOnRight.activeSelf) {
				this._onBallfieldToLeft();
			} else {
				this._onBallfieldToRight();
			}
		}


		private void _onKickBall() {
			if(this.game.xdata.data.optionsinfo.soundOn) {
				clip.Play();	
			}
			// Both arcs are hidden regardless of which side is active.
			ArcOnLeft.SetActive(false);
            ArcOnRight.SetActive(false);
		}	
	}
}
