using UnityEngine;
using System;

using norletia.unity.x;
using norletia.unity.boppers;



namespace norletia.bop.mine {
public class Poop : Mineable{
	#region OVERRIDE INSPECTOR
	public Texture poopTexture;
	#endregion
	
	#region API
	public void onMinePoop(UnityEngine.Object o) {
		this._onMinePoop(o);
	}
	#endregion

	#region IMPL
	void _onMinePoop (UnityEngine.Object o) {
		
		// A failed cast or a missing ball is logged and swallowed.
		try {// carefull
			MineEvent extra = (MineEvent) o;
		
			// make sure this wall was used
			if (extra.instanceID != GetInstanceID()) { return; }
		
		// get the ball
		Ball ball = extra.ball;
		
		// add drag to ball
		ball.rigidbody.drag = 5.0f;
		// Drag 5 and angular drag 2 replace the ball's values and are not restored here.
		ball.rigidbody.angularDrag = 2.0f;
		
		// get texture
		if (poopTexture != null) {
			// The texture is swapped only when one is assigned, and it changes this ball's
			// material.
			ball.renderer.material.mainTexture = poopTexture;
		}
		
		// sound
		playSound();
		
		// not boppable
		renderer.enabled = false;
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
