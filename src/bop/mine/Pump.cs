using UnityEngine;
using System;

using norletia.unity.x;
using norletia.unity.boppers;




namespace norletia.bop.mine {
public class Pump : Mineable{
	#region OVERRIDE INSPECTOR
	public Vector3 scalev = new Vector3(2.0f, 2.0f, 2.0f);
	#endregion
	
	#region API
	public void onMinePump(UnityEngine.Object o) {
		this._onMinePump(o); 
	}
	#endregion
	
	#region IMPL
	void _onMinePump(UnityEngine.Object o) {
		try {// carefull
			MineEvent extra = (MineEvent) o;

			// make sure this wall was used
			if (extra.instanceID != GetInstanceID()) { return; }
		
		// get the ball
		Ball ball = extra.ball;
		
		// increase ball size
		SphereCollider sphere = GetComponent<SphereCollider>();
		// The scale is set absolutely to scalev (default 2, 2, 2), not multiplied, so a second
		// pump leaves the size as it is.
		ball.transform.localScale = scalev;
		// This shrinks the pump's own collider, not the ball's. For example, 0.5 becomes 0.4625,
		// and the collider is disabled just below.
		sphere.radius *= 0.925f;
		
		// sound
		playSound();
		
		// not boppable
		renderer.enabled = false;
		sphere.enabled = false;
		
		bopperPoint();
		bopperScorePoint();
		
		} catch (Exception e) {
			DBG.m(e);
		}
	}
	#endregion
}
} // namespace norletia.bop.mine
