/*
 * Scene component holding a player handle and motto, with ToString for logging.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.x {
	public class Avatar : MonoBehaviour {
		public string	handle;
		public string	motto;
 
		public Avatar () {
		}
		
		public override string ToString(){
			return "Avatar<" + handle + "," + motto + ">";
		}
	}
}
