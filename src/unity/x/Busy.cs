/*
 * Shows or hides an optional busy overlay and logs the state change; with no ui assigned, only the
 * log happens.
 */
using UnityEngine;

namespace norletia.unity.x {
	public class Busy : MonoBehaviour {

		public void onBusy(){
			_onBusy();
		}
		
		public void onFree(){
			_onFree();
		}
		
		public GameObject ui;
		
		public Busy(){
		}
		
		// impl
		private void _onBusy(){
			if (ui != null){
				ui.SetActive(true);
			}
			DBG.v("<BUSY>");
		}
		
		private void _onFree(){
			if (ui != null){
				ui.SetActive(false);
			}
			DBG.v("<FREE>");
		}
	}
}
