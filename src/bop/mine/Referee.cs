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
		GameObject card = Instantiate(refereeYellowCard) as GameObject;
		card.transform.parent = transform;
		Vector3 cardpos = card.transform.localPosition;
		// The card is placed 9 units up in the referee's local space.
		cardpos.y = 9.0f;
		card.transform.localPosition = cardpos;
		
		// animate card, remove it after 2.5sec
		Animator animator = card.GetComponentInChildren<Animator>();
		if (animator != null)
		{
			animator.SetTrigger("showyellowcard");
		}
		// The card is destroyed after 2.5 s whether or not an animator was found.
		Destroy(card.gameObject, 2.5f);

		bopperPoint();
		bopperScorePoint();
		// Game over is raised with case YELLOWCARD only after scoring.
		bopperGameOver(BopperGameOver.BopperGameOevrCase.YELLOWCARD);
	}
	#endregion
}
} // namespace norletia.bop.mine
