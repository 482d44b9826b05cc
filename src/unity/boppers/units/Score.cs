/*
 * Shows a score as five digit meshes by splitting the Points payload's value into decimal digits,
 * one digit per TextMesh.
 */
using UnityEngine;
	
namespace norletia.unity.boppers.units
{
	public class Score : norletia.unity.x.Unit {

		public TextMesh DD10000;
		public TextMesh DD1000;
		public TextMesh DD100;
		public TextMesh DD10;
		public TextMesh DD1;

		public Score() : base() {
		}

		
/*-------------------------------------------------------------------------*/
//   e v e n t s
		public void onBopperScore(UnityEngine.Object o) {
			_onBopperScore(o);
		}

		
/*-------------------------------------------------------------------------*/
//   p r i v a t e   i m p l s	
		private void _onBopperScore(UnityEngine.Object o) {
			try {
				var points = (Points)o;
				int s = points.value;
				
				// Each digit is (s / place) % 10, so 12345 gives 1,2,3,4,5. Values above 99999
				// keep only their last five digits, so 123456 shows 23456.
				var i10000 = (s / 10000) % 10;
				var i1000 = (s / 1000) % 10;
				var i100 = (s /  100) % 10;
				var i10 = (s /   10) % 10;
				var i1 = (s /    1) % 10;
				
				DD10000.text = "" + i10000;
				DD1000.text = "" + i1000;
				DD100.text = "" + i100;
				DD10.text = "" + i10;
				DD1.text = "" + i1;
			} catch(System.Exception e) {
				norletia.unity.x.DBG.m(e);
			}
		}
	}
}
