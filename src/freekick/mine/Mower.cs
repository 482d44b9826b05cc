/*
 * A mower that catches a ball, churns it and throws it out smaller. On the first Update it turns
 * to a random heading. A matching mine event stores the ball, hides it, freezes it while saving
 * its constraints, plays the sound, scores and schedules eject after 1.5 seconds. While a ball is
 * held, FixedUpdate jitters the mower's rotation. Eject restores constraints, repositions and
 * shrinks the ball, applies an impulse and schedules the renderer to come back 0.15 seconds later.
 */
using UnityEngine;
using norletia.unity.boppers;


namespace norletia.freekick.mine {
public class Mower : Mineable{
	#region FIELDS
	RigidbodyConstraints ballconstraints;
	bool initialized;
	Ball reenableball;
	/// <summary>
	/// Non-null means a ball is held; this blocks new catches and drives the jitter.
	/// </summary>
	Ball ball; // do not disable repeadetly
	#endregion
	
	#region API
	void Update() {
		_Update();
	}

	void FixedUpdate() {
		_FixedUpdate();
	}

	public void onMineMower(UnityEngine.Object o) {
		this._onMineMower(o);
	}
	#endregion
	
	#region IMPL
	private void _Update() {
		if (!initialized) {
			// rotate a random amount the first time
			float randomy = UnityEngine.Random.Range(0, 360);
			// The int overload of Range gives a whole-degree heading from 0 to 359.
			transform.Rotate(new Vector3(0f, randomy, 0f));			
			
			initialized =true;
		}
	}
	
	private void _FixedUpdate() {
		if (ball == null) { return; }
		
		// randomize rotation
         float randomx = UnityEngine.Random.Range(-2.5f, 2.5f);
         float randomy = UnityEngine.Random.Range(-2.5f, 2.5f);
         float randomz = UnityEngine.Random.Range(-2.5f, 2.5f);
         transform.Rotate(new Vector3(randomx, randomy, randomz));
	}
		
	void _onMineMower(UnityEngine.Object o)
	{
		if (ball != null) {return; }
		
		
		MineEvent extra = (MineEvent)o;
		// make sure this wall was used
		if (extra.instanceID != GetInstanceID()) { return; }
		
		// ball in sight? mow shortly		
		ball = extra.ball;
		
		if (ball != null) {
			ball.renderer.enabled = false;
			// Saved so eject can give the ball back exactly the constraints it had.
			ballconstraints = ball.rigidbody.constraints;
			ball.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		
			// sound
			playSound();

			bopperPoint();
			bopperScorePoint();

		}
		
		// mow
		Invoke("eject", 1.5f);
	}
	
	void eject() {	
		if (ball == null) { return; }
		
		ball.rigidbody.constraints = ballconstraints;
		
		// adjust position so it's not too close to the mower wall
		// before it goes out
		{
			Vector3 adjust = transform.position;
			// The ball takes the mower's x and y but keeps its own z.
			adjust.z = ball.transform.position.z;
			ball.transform.position = adjust;
		}
		
		// reduce size a few
		{
			Vector3 rescale = ball.transform.localScale;
			
			// Each axis shrinks independently, e.g. a scale of 2 times 0.8 becomes 1.6.
			rescale.x *= UnityEngine.Random.Range(0.675f, 0.925f);
			rescale.y *= UnityEngine.Random.Range(0.675f, 0.925f);
			rescale.z *= UnityEngine.Random.Range(0.675f, 0.925f);
			ball.transform.localScale = rescale;
		}
		
		// straight direction
		Quaternion shootdir = transform.localRotation;
		shootdir.x = 0.0f;
		shootdir.z = 0.0f;
		transform.localRotation = shootdir;
		
		// Forward is rotated -90 degrees about z and scaled to a 15-unit impulse.
		Vector3 direction = Quaternion.Euler(0.0f,0.0f, -90.0f) * transform.forward * 15.0f;
		ball.rigidbody.AddForce(direction, ForceMode.Impulse);			
			
		// Kept apart from ball, which is cleared next so a new catch can start while the renderer
		// waits to come back.
		reenableball = ball;
			
		Invoke("reenable", 0.15f);
			
		ball = null;
		
	}
	
	void reenable() {
		if (reenableball != null) {
			reenableball.renderer.enabled = true;
		}
		reenableball = null;
	}

	#endregion
}
} // namespace norletia.freekick.mine
