/*
 * The instance-ID check runs at once, then a coroutine finishes the work after 0.05 seconds. After
 * the delay it hides the ball, disables its sphere collider, plays the sound, scores and raises
 * game over with the HOLE case. Failures inside the coroutine are logged through DBG.m.
 */
using UnityEngine;
using System.Collections;
using System;

using norletia.unity.x;

using norletia.unity.boppers;


namespace norletia.bop.mine {
public class Hole : Mineable {

	#region UNITY API		
	public void onMineHole(UnityEngine.Object o)
	{
		_onMineHole(o);
	}	
	#endregion
	
	#region IMPL
	void _onMineHole (UnityEngine.Object o)
	{
		MineEvent extra = (MineEvent)o;
			// make sure this wall was used
			if (extra.instanceID != GetInstanceID()) { return; }
		
		StartCoroutine(coMineHole(o));
	}
	#endregion
	
	
	#region CO
	IEnumerator coMineHole(UnityEngine.Object o)
	{
		// Brief pause so the ball is seen reaching the hole before it vanishes.
		yield return new WaitForSeconds(0.05f);
		
		try { // carefull
			MineEvent extra = (MineEvent) o;
			
			// ball died/game over kind of
			Ball ball = extra.ball;
			ball.gameObject.renderer.enabled = false;

			SphereCollider r = ball.GetComponent<SphereCollider>();
			if (r != null) {
				r.enabled = false;
			}			
			
			// sound
			playSound();
		
			bopperPoint();
			bopperScorePoint();
			// Reports why the game ended, so listeners can tell a hole from other endings.
			bopperGameOver(BopperGameOver.BopperGameOevrCase.HOLE);
		
		} catch (Exception e) {
			DBG.m(e);				
		}
		
	}
	#endregion
} // hole
} // namespace norletia.bop.mine
