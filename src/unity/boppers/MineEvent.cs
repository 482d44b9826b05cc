/*
 * Payload that pairs an instance ID with a Ball; both fields are set by whoever creates it.
 */
using UnityEngine;

namespace norletia.unity.boppers {
	public class MineEvent : Object {
		
		public int instanceID;
		public Ball ball;
		
		public MineEvent() {} 		
	}
	
}
