using UnityEngine;

namespace norletia.unity.boppers.units
{
	/// <summary>
	/// A plain MonoBehaviour, unlike the other score handlers, which derive from Unit.
	/// </summary>
	public class ScoreKeeper : MonoBehaviour {

		public ScoreKeeper() : base() {
		}

		
/*-------------------------------------------------------------------------*/
//   e v e n t s
		public void onBopperScore(UnityEngine.Object o) {
			_onBopperScore(o);
		}


/*-------------------------------------------------------------------------*/
//   p r i v a t e   i m p l s	
		private void _onBopperScore(UnityEngine.Object o) {
			// Any exception in the handler is logged rather than passed on.
			try {
				
			} catch(System.Exception e) {
				norletia.unity.x.DBG.m(e);
			}
		}
	}
}
