using UnityEngine;
using System.Collections;
using System;

using norletia.unity.x;
using norletia.unity.boppers;



namespace norletia.bop.mine {

public class Referee : Mineable{
	#region OVERRIDE INSPECTOR
	public GameObject refereeYellowCard;
	#endregion
	
	#region API
	public void onMineReferee(UnityEngine.Object o) {
		this._onMineReferee(o); 
	}
	#endregion
	
	#region IMPL
	void _onMineReferee (UnityEngine.Object o) {
		
		try {// carefull
			MineEvent extra = (MineEvent) o;
		
			// make sure this wall was used
			if (extra.instanceID != GetInstanceID()) { return; }
		
		// get the ball to freeze
		Ball ball = extra.ball;
		
		// freeze ball
		ball.transform.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		
		// stop referee
		transform.rigidbody.velocity = Vector3.zero;
		// The referee is stopped so it stays put where the card appears.
		transform.rigidbody.angularVelocity = Vector3.zero;	
		
		StartCoroutine("coReferee");

		} catch (Exception e) {
			DBG.m(e);		
		}
	}
	
	/// <summary>
	/// The coroutine waits one frame before the sound, card and game over.
	/// </summary>
	IEnumerator coReferee() {
		
		// to show yellow card
		yield return null;

		// sound
		playSound();

		// show yellow card
		GameObject o2 = Instantiate(refereeYellowCard) as GameObject;
		o2.transform.parent = transform;
		Vector3 ref1pos = o2.transform.localPosition;
		// The card is placed 9 units up in the referee's local space.
		ref1pos.y = 9.0f;
		o2.transform.localPosition = ref1pos;
		
		// animate card, remove it after 2.5sec
		Animator animator = o2.GetComponentInChildren<Animator>();
		if (animator != null)
		{
			animator.SetTrigger("showyellowcard");
		}
		// The card is destroyed after 2.5 s whether or not an animator was found.
		Destroy(o2.gameObject, 2.5f);

		bopperPoint();
		bopperScorePoint();
		// Game over is raised with case YELLOWCARD only after scoring.
		bopperGameOver(BopperGameOver.BopperGameOevrCase.YELLOWCARD);
	}
	#endregion
}
} // namespace norletia.bop.mine
