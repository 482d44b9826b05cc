using UnityEngine;

using norletia.unity.game;

namespace norletia.unity.boppers.units
{
	public class Win : norletia.unity.x.Unit {

		public Win() : base() {
		}


/*-------------------------------------------------------------------------*/
//   e v e n t s
		public void onBopperWin() {
			_onBopperWin();
		}     


/*-------------------------------------------------------------------------*/
//   p r i v a t e   i m p l s	
		private void _onBopperWin() {
			try {
				this.playSound();
				// Points by difficulty: 1000 by default, 2500 on MEDIUM, 5000 on HARD; any other
				// level keeps 1000.
				this.point = 1000;
				switch(Model.instance.level) {
					case Model.Level.MEDIUM:
						this.point = 2500;
						break;
					case Model.Level.HARD:
						this.point = 5000;
						break;
				}
				// Points fire before game over; if either throws, the rest is skipped and the
				// error logged.
				this.eventbus.fire("onBopperPoints", new Points(this.point));	
				this.eventbus.fire("onBopperGameOver", new BopperGameOver(BopperGameOver.BopperGameOevrCase.GOAL));
			} catch(System.Exception e) {
				norletia.unity.x.DBG.m(e);
			}
		}
	}
}
