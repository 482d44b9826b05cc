/*
 * Tracks whether the pointer is over this object's collider on the WIDGET layer, for DragBopper to
 * poll through isWithinDragBopperField. Each frame it reads the first touch, or the mouse if there
 * is no touch, and maps press, move and release to dn, mv and up. dn sets within when the ray hits
 * this exact transform, mv clears it when the ray leaves, and up clears it. Once cleared, it stays
 * false until the next press lands inside.
 */
using UnityEngine;

namespace norletia.unity.boppers {
	public class DragBopperField : MonoBehaviour
	{
		private int layermask;
		private bool within;
		
		public DragBopperField() {}
		
		void Start() {
			_Start();
		}
		
		void Update() {
			_Update();
		}
				
		public bool isWithinDragBopperField() {
			return this.within;
		}
		
		private void _Start() {
			// The bit for the WIDGET layer; rays ignore all other layers.
			this.layermask = 1 << LayerMask.NameToLayer("WIDGET");
			this.within = false;
		}
		
		private void _Update() {
			if(!touch()) {
				mouse();
			}		
		} 
				
		private bool touch() {
			
			bool okay = false;
			   		                                 
		    // Any touch counts as handled, even in a Stationary phase that calls nothing, so the
		    // mouse is not read that frame.
		    if (Input.touchCount > 0) {
		    	
		        Touch t = Input.touches[0];
		        
		        switch (t.phase) {
		            case TouchPhase.Began :
		                dn(t.position);
		                break;
		                
		            case TouchPhase.Moved :
		                mv(t.position);
		                break;
		                
		            case TouchPhase.Ended :
		            case TouchPhase.Canceled :
		                up(t.position);
		                break;
		        } 
		        
		        okay = true;
		    }
		    
		    return okay;
		}
		
		private void mouse() {
		
			// The press frame goes to dn; the following held frames go to mv.
			if (Input.GetMouseButtonDown(0)) {                											
						
				dn(Input.mousePosition);
				
            } else if (Input.GetMouseButton(0)) {
                
                mv(Input.mousePosition);
                
            } else if (Input.GetMouseButtonUp(0)) {
                
                up(Input.mousePosition);
            }
		}
		
		private void dn(Vector3 touchv) {
				
							
            RaycastHit hit;
            hit = new RaycastHit();            

            Ray ray = Camera.main.ScreenPointToRay(touchv);             	
 
            // The ray reaches 100 units and stops at the first WIDGET collider.
            bool hashit = Physics.Raycast(ray, out hit, 100f, this.layermask);            
                                   
			// The hit must be this transform itself; a child or another WIDGET object in front
			// does not count.
			if (hashit && hit.transform == transform) {				
				this.within = true;
			}			                       
			             
		}
		
		private void mv(Vector3 touchv) {
			
			if (!this.within) {
				return;
			}

					            
            RaycastHit hit;
            hit = new RaycastHit();            

            Ray ray = Camera.main.ScreenPointToRay(touchv);
            
            bool hashit = Physics.Raycast(ray, out hit, 100f, this.layermask);            
                                   
			// If the pointer leaves, or another WIDGET collider comes first, within clears; moving
			// back in does not set it again.
			if (hashit && hit.transform == transform) {

			} else {
				this.within = false;
			}

		}
		
		private void up(Vector3 touchv) {
			
			if (!this.within) {
				return;
			}
                        			
			// Release always ends the inside state.
			this.within = false;
		}
		
					
	}
	
}
