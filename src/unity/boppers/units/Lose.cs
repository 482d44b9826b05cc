/*
 * On the lose event, plays the unit's sound and then fires onBopperGameOver with no payload; any
 * exception from either step is logged, not passed on.
 */
using UnityEngine;

namespace norletia.unity.boppers.units
{
	public class Lose : norletia.unity.x.Unit {

		public Lose() : base() {}
	

/*-------------------------------------------------------------------------*/
//   e v e n t s	
		public void onBopperLose() {
			_onBopperLose();
		}	


/*-------------------------------------------------------------------------*/
//   private impls
		private void _onBopperLose() {
			try {
				this.playSound();
				this.eventbus.fire("onBopperGameOver");
			} catch(System.Exception e) {
				norletia.unity.x.DBG.m(e);
			}
		}
	}
}
