/*
 * Reacts to a mine event aimed at this cannon. It sets the shared Model.instance.hitcannon flag
 * and replaces the global Physics.gravity with a version scaled from the gravity captured at
 * Start. It then plays the sound, hides the cannon, disables its sphere collider and awards the
 * bopper point and score.
 */
using UnityEngine;
using norletia.unity.boppers;


namespace norletia.bop.mine {
public class Cannon : Mineable{
	#region FIELDS
	Vector3 gravity;
	#endregion
	
	#region API
	override public void Start() {
		base.Start();
		_Start();
	}

	public void onMineCannon(UnityEngine.Object o) {
		this._onMineCannon(o); 
	}
	#endregion

	#region IMPL
	void _Start()  {
		// Captured once, so each hit scales from the Start value rather than from already changed
		// gravity. For example, (0,-9.81,0) becomes (0,-19.62,0), never -39.24 on a second hit.
		gravity = Physics.gravity;		
	}

	void _onMineCannon (UnityEngine.Object o) {
		
		MineEvent mineevent = (MineEvent) o;
		
		// make sure this wall was used
		if (mineevent.instanceID != GetInstanceID()) { return; }
		
		// propel ball
		norletia.unity.game.Model.instance.hitcannon = true;
		
		// ball propelled		
		Physics.gravity = new Vector3((gravity.x * 1.0f), (gravity.y*2.0f), (gravity.z * 0.0f));
		
		// sound
		playSound();
		
		// not boppable
		renderer.enabled = false;
		GetComponent<SphereCollider>().enabled = false;
		
		bopperPoint();
		bopperScorePoint();
	}
	#endregion
}
} // namespace norletia.bop.mine
