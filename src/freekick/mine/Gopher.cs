/*
 * A gopher that peeks at random and scores only if mined mid-peek. LateUpdate polls the animator
 * every 0.25 seconds to learn whether the peek state is playing. Once per tick it may trigger a
 * new peek. A mine event marks the gopher dead, which stops all further peeking.
 */
using UnityEngine;
using norletia.unity.boppers;


namespace norletia.freekick.mine {
public class Gopher : Mineable{
	#region OVERRIDE INSPECTOR
	public Transform gopher;
	#endregion
	
	#region FIELDS
	Animator gopheranimator;
	int gopherPeekAnimation;
	bool peeking;	
	float poll;
	float tick;
	bool dead = false;
	#endregion
	
	#region API
	override public void Start() {
		base.Start();
		_Start();
	}
	
	void LateUpdate() {
		_LateUpdate();
	}

	public void onMineGopher(UnityEngine.Object o) {
		this._onMineGopher(o); 
	}
	#endregion
	
	#region IMPL	
	void _Start()
	{
		gopheranimator = gopher.GetComponent<Animator>();
		gopherPeekAnimation = Animator.StringToHash("Base Layer.GopherPeekAnimation");
		peeking = false;
		dead = false;
	}

	void _LateUpdate()
	{
		if (dead) { return; }
		
		if (Time.time > poll) {
			AnimatorStateInfo state = gopheranimator.GetCurrentAnimatorStateInfo(0);
			// Compares against the hash built in _Start from the full layer-qualified state name.
			peeking = state.nameHash == gopherPeekAnimation;
			poll = Time.time + 0.25f;
		}

		if (Time.time > tick) {
			
			float delay = 1.0f;
			
			// if it's not peeking already, tease it
			if (!peeking)
			{
				int dice = Random.Range(0, 500);
				// Range(0,500) gives 0..499, of which 100 values divide by 5, so about a 20%
				// chance per tick.
				if (dice % 5 == 0)
				{
					// peek
					gopheranimator.SetTrigger("peek");
					// Longer wait lets the peek animation play out before the next roll.
					delay = 2.5f;
				}
			}
			
			// next check for popup too soon
			tick = Time.time + delay;
		}
		
	}

	void _onMineGopher (UnityEngine.Object o) {
		if (peeking)
		{
			gopheranimator.SetTrigger("idle");
			
			bopperScorePoint();
			bopperPoint();
			playSound();
		}
		
		// Set even on a miss, so a gopher mined while hidden never peeks or scores again.
		dead = true;
	}

	#endregion
}
} // namespace norletia.freekick.mine
