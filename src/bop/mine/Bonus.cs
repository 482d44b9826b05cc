using norletia.unity.boppers;

namespace norletia.bop.mine {
public class Bonus : Mineable{
	
	#region API
	public void onMineBonus(UnityEngine.Object o) {
		this._onMineBonus(o); 
	}
	#endregion
	
	#region IMPL
	void _onMineBonus(UnityEngine.Object o) {
		
		// A matching bonus is destroyed 0.1 s later even when no ball or event bus is present.
		// Only scoring depends on both.
		MineEvent mineevent = (MineEvent) o;
		
		// make sure this wall was used
		if (mineevent.instanceID != GetInstanceID()) { return; }
		
		// is there a ball
		norletia.unity.boppers.Ball ball = mineevent.ball;
		
		// all good?
		if (ball != null && eventbus != null) {
			
			// sound and score point
			playSound();
			
			bopperPoint();
			bopperScorePoint();

		}
		
		// it's dead		
		Destroy(gameObject,0.1f);

	}
	#endregion
}
} // namespace norletia.bop.mine
