/*
 * Container component whose children Docks searches for Dockable pieces.
 */
using UnityEngine;

namespace norletia.unity.boppers {	
    public class Dockables : MonoBehaviour {
		
		public Dockables() {}
		
	}
}
