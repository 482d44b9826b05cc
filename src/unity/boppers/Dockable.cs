/*
 * Base for pieces placed on docks; Docks leaves anchored pieces where they are.
 */
using UnityEngine;

namespace norletia.unity.boppers {
	public class Dockable : MonoBehaviour {
	
		public bool anchored;
			
		public Dockable() {}		
	}
}
