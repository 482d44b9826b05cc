/*
 * A chicken that clucks on a timer and gets knocked out when mined. At Start its AudioSources are
 * split into hit clips and motion clips. Update then plays a random motion clip every fireRate
 * seconds while sound is on. A matching mine event sets hit, spawns feathers as a child, plays a
 * random hit clip, hides the chicken, disables the collider and scores. Game over stops the
 * clucking too, and any exception during the hit is logged through DBG.m.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

using norletia.unity.x;
using norletia.unity.boppers;



namespace norletia.bop.mine {
public class Chicken : Mineable{

	#region OVERRIDE INSPECTOR
	public GameObject feathers;
	public GameObject chicken;
	#endregion
	
	#region FIELD
	float nextFire;
	bool hit;
	
	bool playclucksound;

	List<AudioSource> hitclips = new List<AudioSource>();
	List<AudioSource> motionclips = new List<AudioSource>();
	
	float fireRate = 5.0f;

	#endregion
	
	#region API
	override public void Start(){
		base.Start();
		_Start();
	}
	
	void Update(){
		_Update();
	}

	public void onMineChicken(UnityEngine.Object o) {
		this._onMineChicken(o);
	}
	#endregion
	
	#region IMPL

	void _Start() {
		
		// get the audio we care about
		AudioSource[] all = GetComponents<AudioSource>();
		if (all != null) {
			foreach (AudioSource clip in all) {
				// Any clip whose name doesn't start with this prefix counts as a motion sound.
				if (clip.clip.name.StartsWith("Chicken_hit")) {
					hitclips.Add(clip);
				} else {
					motionclips.Add(clip);
				}
			}
		}

		// First cluck comes 3 seconds after Start, then every fireRate (5) seconds.
		nextFire = Time.time + 3.0f;
		hit = false;
		
		playclucksound = true;
	}
	
	void _Update() {
		
		// A hit chicken or a finished game never clucks again, since both flags are only ever set
		// this way.
		if (!playclucksound || hit) { return; }
		
		// wait for chicken motion
		if (Time.time > nextFire) {
			
			nextFire = Time.time + fireRate;
			
			// according to player
			if (game.xdata.data.optionsinfo.soundOn) {
				// play chicken audio
				int index = UnityEngine.Random.Range(0,5000) % motionclips.Count;
				if (index >= 0 && index <= motionclips.Count-1) {
					AudioSource m = motionclips[index];
					m.Play();
				}
			}
		
		}		
		
	}

	void _onMineChicken(UnityEngine.Object o) {
		
		// might fail
		try {// carefull
			MineEvent extra = (MineEvent)o;
			// avoid bricks of another instances
			if (extra.instanceID != GetInstanceID()) {return ; }
			// Set before the effects so Update stops clucking even if a later step throws.
			hit = true;
		
		// add feathers
		GameObject featherclone = (Instantiate(feathers, this.transform.position, this.transform.rotation)) as GameObject;
		
		// keep hierarchy
		featherclone.transform.parent = transform;
		
		// according to player
		if (game.xdata.data.optionsinfo.soundOn) {
			// play audio
			int index = UnityEngine.Random.Range(0, 5000) % hitclips.Count;
			AudioSource m = hitclips[index];
			m.Play();
		}
		
		// stop chicken from moving
		GetComponent<SphereCollider>().enabled = false;
		chicken.renderer.enabled = false;
		
		bopperPoint();
		bopperScorePoint();
		
		} catch (Exception e) {
			DBG.m(e);
		}
	}
	
	/// <summary>
	/// Game over only silences the clucking; the chicken stays hittable.
	/// </summary>
	protected override void _onBopperGameOver() {
		playclucksound = false;
	}
	#endregion
}
} // namespace norletia.bop.mine
