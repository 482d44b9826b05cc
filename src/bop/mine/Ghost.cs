/*
 * A mine event aimed at this ghost sets the shared hitghost flag and fades the ball to 30% alpha.
 * It then turns every Dockable's capsule collider under the scene's Docks into a trigger. Finally
 * it plays the sound, hides itself, disables its collider and scores.
 */
using UnityEngine;
using norletia.unity.boppers;


namespace norletia.bop.mine {
public class Ghost : Mineable{
	#region OVERRIDE INSPECTOR
	public Dockables dockables;
	#endregion
	
	#region API
	public void onMineGhost(UnityEngine.Object o) {
		this._onMineGhost(o); 
	}
	#endregion
	
	#region IMPL
	void _onMineGhost(UnityEngine.Object o) {
		
		MineEvent mineevent = (MineEvent) o;
		
		// make sure this wall was used
		if (mineevent.instanceID != GetInstanceID()) { return; }
		
		// ball died/game over kind of
		norletia.unity.game.Model.instance.hitghost = true;
		Ball ball = mineevent.ball;
		
		Color m = ball.renderer.material.color;
		// Alpha 0.3 leaves the ball faintly visible as a ghostly look.
		m.a = 0.3f;
		ball.renderer.material.color = m;
		
		Docks docker = FindObjectOfType<Docks>();
		
		// Without a Docks object in the scene, the colliders are left untouched.
		if (docker != null) {
			Dockables dockables = docker.dockables;
			Dockable[] all = dockables.GetComponentsInChildren<Dockable>();
			
			for (int i = 0; i < all.Length; i++) {
				
				CapsuleCollider collider = all[i].GetComponent<CapsuleCollider>();
				
				if (collider != null) {
					// Trigger colliders report contacts but no longer physically block, so the
					// ball passes through dockables.
					collider.isTrigger = true;
				}
			}
		}
		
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
