using UnityEngine;

namespace norletia.unity.boppers.units
{
	public class ScorePoint : norletia.unity.x.Unit {

		public GameObject pointtextobject;
		public TextMesh pointtext;

		public bool showing;
		private float showtime;
		private float showduration = 1.0f;
		
		public ScorePoint() : base() {
		}


/*-------------------------------------------------------------------------*/
//   u n i t y
		void Start() {
			_Start();
		}
		

/*-------------------------------------------------------------------------*/
//   p u b l i c
		public void setPointText(int p) {
			_setPointText(p);
		}	
		

/*-------------------------------------------------------------------------*/
//   p r i v a t e   i m p l s	
		private void _Start() {
			// The pop-up removes itself showduration (1 second) after Start, whether or not its
			// text was set.
			Destroy(this.gameObject, showduration);
		}	
		
		private void _setPointText(int p) {
			// Non-negative values get a plus sign: 0 shows "+0", 250 shows "+250", -50 shows
			// "-50".
			pointtext.text = (p >= 0?"+":"") + p;
		}
	}
}
