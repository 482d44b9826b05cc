using UnityEngine;
using norletia.unity.x;
using norletia.unity.game;


namespace norletia.unity.boppers
{
	/// <summary>
	/// Turns the phone's sideways tilt into sideways gravity once the tilt leaves its baseline.
	/// </summary>
	public class Tilt : MonoBehaviour
	{
		private bool tiltenabled;
		private Vector3 gravity;

		private float originalaccelerationX;

		private EventBus eventbus;
		private bool waitingtiltactive;
		

		public float tiltXFactor = 15;

		private bool tiltstart;


		void Start() { 
			_Start(); 
		}

		void FixedUpdate() { 
			_FixedUpdate(); 
		}


		public void onTiltEnabled() { 
			_onTiltEnabled();
		}

		public void onTiltDisabled() { 
			_onTiltDisabled();
		}

		void _Start() {
			// The gravity captured at Start becomes the baseline that is put back when tilt is
			// turned off.
			gravity =  Physics.gravity;
			
			eventbus = FindObjectOfType<EventBus>();

			waitingtiltactive = false;

			tiltstart = false;
		}

		void _FixedUpdate() {

			if (tiltenabled) {

				float accelerationX = Input.acceleration.x;
				
				// The player has to tilt more than 0.1 away from the reading taken when tilt was
				// enabled before gravity moves.
				if (!tiltstart && Mathf.Abs(accelerationX - originalaccelerationX) > .1f) {
					tiltstart = true;
				}
				
				if (tiltstart) {

					// Easy tilts 4x, medium 2x, and any other level 1x. For example, a tilt of 0.2
					// from the baseline with factor 15 on easy gives 12.
					float factor = 1;

					Model.Level level = Model.instance.level;
					switch (level) {
						case Model.Level.EASY : {
							factor = 4;
							break;
						}
						case Model.Level.MEDIUM : {
							factor = 2;
							break;
						}
					}

					
					// "onTiltActive" fires once per enable, on the first frame that tilt takes
					// effect.
					if (waitingtiltactive) {
						eventbus.fire("onTiltActive");
						waitingtiltactive = false;
					}
						
					float x = (accelerationX - originalaccelerationX) * tiltXFactor * factor;
					float y = gravity.y; 
					// Z gravity is always zeroed, even if the captured gravity had a z component.
					float z = 0;
						
					Vector3 gravityvector = new Vector3(x, y, z);
					Physics.gravity = gravityvector;

				}

			}
		}

				
		void _onTiltEnabled() {
			
			// The current reading becomes the zero point, so the device angle at enable counts as
			// neutral.
			originalaccelerationX = Input.acceleration.x;
			

			tiltenabled = true;
			waitingtiltactive = true;
			tiltstart = false;
		}

		void _onTiltDisabled() {

			tiltenabled = false;
			waitingtiltactive = false;
			tiltstart = false;
			Physics.gravity = gravity;
		}


	}

}
