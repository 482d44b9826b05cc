/*
 * Plays the BUMP sound through the SFX singleton each time a Ball collides with this wall; Start
 * does nothing.
 */
using UnityEngine;

using norletia.unity.x;
using norletia.unity.game;


namespace norletia.unity.boppers
{
	public class Wall : MonoBehaviour
	{

		void Start() {
			_Start();
		}

		void OnCollisionEnter(Collision collision) { 
			_OnCollisionEnter(collision); 
		}

		
		void _Start() {

		}

		void _OnCollisionEnter(Collision collision) { 
			Ball ball = collision.collider.gameObject.GetComponent<Ball>();
			if (ball != null) {				
				norletia.unity.game.SFX.instance.playSFX(SFX.Sounds.BUMP);
			}
		}

	}

}
