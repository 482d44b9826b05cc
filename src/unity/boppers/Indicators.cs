/*
 * Swaps the tilt indicator's sprite for three tilt states: enabled shows tiltnormal, disabled
 * shows tiltdisabled and active shows tiltactive. Midfield fires the enabled and disabled events
 * as the ball enters and leaves its trigger. Each handler does nothing when no indicator object is
 * assigned, and otherwise needs a SpriteRenderer on it.
 */
using UnityEngine;
using norletia.unity.game;
using norletia.unity.x;


namespace norletia.unity.boppers {
	public class Indicators : MonoBehaviour {
		
		public GameObject tiltIndicator;
		public Sprite tiltactive;
		public Sprite tiltnormal;
		public Sprite tiltdisabled;
		
		public Indicators() {}
		
		void Start() {
			_Start();
		}
		
		public void onTiltEnabled() {
			_onTiltEnabled();
		}
		
		public void onTiltDisabled() {
			_onTiltDisabled();
		}
		
		public void onTiltActive() {
			_onTiltActive();
		}
		
		private void _Start() {

		}
		
		private void _onTiltEnabled() {			
			if (this.tiltIndicator != null) {
				// The renderer is looked up on every call rather than cached.
				SpriteRenderer spriteRenderer = this.tiltIndicator.GetComponent<SpriteRenderer>();				
				spriteRenderer.sprite = this.tiltnormal;
			}
		}
		
		private void _onTiltDisabled() {
			if (this.tiltIndicator != null) {
				SpriteRenderer spriteRenderer = this.tiltIndicator.GetComponent<SpriteRenderer>();				
				spriteRenderer.sprite = this.tiltdisabled;			
			}
		}
		
		private void _onTiltActive() {
			if (this.tiltIndicator != null) {
				SpriteRenderer spriteRenderer = this.tiltIndicator.GetComponent<SpriteRenderer>();				
				spriteRenderer.sprite = this.tiltactive;				
			}
		}
		
	}
}
