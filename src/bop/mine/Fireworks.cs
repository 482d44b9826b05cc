/*
 * Handles a mine event aimed at this object. It spawns the fireworkDisplay prefab at its position
 * as a child, plays the sound, hides its own renderer and disables its sphere collider, then
 * awards point and score. Any exception in the handler is logged through DBG.m.
 */
using UnityEngine;
using norletia.unity.boppers;
using norletia.unity.boppers.units;

using System;

using norletia.unity.x;


namespace norletia.bop.mine {
public class Fireworks : Mineable{
	#region OVERRIDE INSPECTOR
	public GameObject fireworkDisplay;
	#endregion
	
	#region API
	public void onMineFireworks(UnityEngine.Object o) {
		this._onMineFireworks(o); 
	}
	#endregion

	#region IMPL
	void _onMineFireworks (UnityEngine.Object o) {
		
		try {// careful
			MineEvent mineevent = (MineEvent) o;
		
			// make sure this wall was used
			if (mineevent.instanceID != GetInstanceID()) { return; }
			
		
		// show fireworks
		GameObject display = Instantiate(fireworkDisplay, this.transform.position, this.transform.rotation) as GameObject;
		// keep hierarchy
		display.transform.parent = transform;
		
		// sound
		playSound();
		
		// not boppable
		renderer.enabled = false;
		// Only this object's renderer is disabled, so the child display spawned above keeps
		// rendering.
		GetComponent<SphereCollider>().enabled = false;
		
		bopperPoint();
		bopperScorePoint();
		
		} catch (Exception e) {
			DBG.m(e);
		}
	}
	#endregion
}
} // namespace norletia.bop.mine
