using UnityEngine;


public class BallfieldOptions : MonoBehaviour {

		public GameObject UI;

		public BallfieldOptions() : base() {
		}

/*-------------------------------------------------------------------------*/
//   u n i t y
		void Start() {
			// The options UI shows at start and is hidden once the ball is kicked; nothing here
			// shows it again.
			UI.SetActive(true);
		}


/*-------------------------------------------------------------------------*/
//   e v e n t s
		public void onKickBall() {
			_onKickBall();
		}

		private void _onKickBall() {
			UI.SetActive(false);
		}
}
