/*
 * A mine event aimed at this spring plays its Animation component if one exists and plays the
 * sound. It then disables its sphere collider and scores. The renderer stays on, so the spring
 * remains visible.
 */
using UnityEngine;
using System;

using norletia.unity.x;
using norletia.unity.boppers;



namespace norletia.bop.mine {
public class Spring : Mineable{
	#region API
	public void onMineSpring(UnityEngine.Object o) {
		this._onMineSpring(o); 
	}
	#endregion
	
	#region IMPL
	void _onMineSpring(UnityEngine.Object o) {
		
		MineEvent extra = (MineEvent) o;
		
		// make sure this wall was used
		if (extra.instanceID != GetInstanceID()) { return; }

		// animation
		Animation animation = GetComponent<Animation>();
		// The Animation component is optional; without it only sound and scoring happen.
		if (animation != null) {
			animation.Play();
		}
			
		// sound
		playSound();
		
		// not boppable
		GetComponent<SphereCollider>().enabled = false;
		
		bopperPoint();
		bopperScorePoint();
	}
	#endregion
}
} // namespace norletia.bop.mine
