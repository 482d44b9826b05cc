/*
 * Shows the row boundary while a bopper is dragged. The fieldindicator object is hidden at Start,
 * shown on onDragBopperFieldIndicatorShow and hidden on onDragBopperFieldIndicatorDisappear, the
 * event names DragBopper fires on grab and release. fieldindicator must be assigned.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.boppers {
	public class DragBopperFieldIndicator : MonoBehaviour {
		
		public GameObject fieldindicator;	
		
		public DragBopperFieldIndicator() {}
		
		void Start() {
			_Start();
		}
		
		public void onDragBopperFieldIndicatorShow() {
			_onDragBopperFieldIndicatorShow();
		}
		
		public void onDragBopperFieldIndicatorDisappear() {
			_onDragBopperFieldIndicatorDisappear();
		}
		
		private void _Start() {
			this.fieldindicator.SetActive(false);
		}
		
		private void _onDragBopperFieldIndicatorShow() {			
			this.fieldindicator.SetActive(true);
		}
		
		private void _onDragBopperFieldIndicatorDisappear() {
			this.fieldindicator.SetActive(false);
		}
		
	}
	
	
}
