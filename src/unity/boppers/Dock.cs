/*
 * A slot that a piece can be placed on, hidden at Start; toprow marks back-row slots that Docks
 * keeps for non-draggable pieces.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.boppers {
	public class Dock : MonoBehaviour {
		
		public bool toprow;
		
		public Dock() {}
		
        void Start() {
			_Start();
		}
		
		private void _Start() {
					
			MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
			
			if (meshRenderer != null) {
				meshRenderer.renderer.enabled = false;
			}
			
		}		
	}
	
}
