using UnityEngine;

using norletia.unity.game;

namespace norletia.unity.boppers.x.units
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
			// Triggers the "show" animation; without an Animator on this object the win event does
			// nothing.
			var animator = this.GetComponent<Animator>();
			if(animator != null) animator.SetTrigger("show");
		}
	}
}
