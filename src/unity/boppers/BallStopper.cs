using UnityEngine;

namespace norletia.unity.boppers
{
	public class BallStopper : MonoBehaviour {

		public BallStopper() : base() {
		}
		
/*-------------------------------------------------------------------------*/
//   u n i t y	
		void Start() {
			_Start();
		}

		
/*-------------------------------------------------------------------------*/
//   e v e n t s	
		public void onKickBall() {
			_onKickBall();
		}	
		

/*-------------------------------------------------------------------------*/
//   p r v   i m p l	
		private void _Start() {
			this.gameObject.SetActive(true);	
		}
		
		private void _onKickBall() {
			// Nothing in this class re-enables it after the kick, since Start has already run.
			this.gameObject.SetActive(false);
		}
	}
}
