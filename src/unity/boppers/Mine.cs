/*
 * Hides its own mesh renderer at Start if it has one, so the object stays in the scene but is not
 * drawn.
 */
using UnityEngine;

namespace norletia.unity.boppers {
	public class Mine : MonoBehaviour {
				
		public Mine() {}
		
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
