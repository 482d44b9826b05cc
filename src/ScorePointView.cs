/*
 * Spawns a floating point label over a scored object. The point value comes from the first of its
 * Mineable, Unit or Bopper components found, and the label is attached to that object.
 */
using UnityEngine;
using norletia.unity.boppers;
using norletia.unity.x;
using norletia.unity.boppers.units;

public class  ScorePointView : MonoBehaviour {
	
	public GameObject scorepoint;
	
	public void onBopperScorePoint(Object o){
		_onBopperScorePoint(o);
	}
	
	// impl
	private void _onBopperScorePoint(Object o){
		GameObject go = o as GameObject;
		int points = 0;
		
		Mineable mineable = go.GetComponent<Mineable>();
		Unit unit = go.GetComponent<Unit>();
		Bopper bopper = go.GetComponent<Bopper>();
		
		// Checked in this order, so an object carrying several of these components reports the
		// Mineable value first; with none of them, the label shows 0.
		if (mineable!=null){
			points = mineable.point;
		} else if (unit!=null){
			points = unit.point;
 		} else if (bopper!=null){
 			points = bopper.point;
 		}
 		
		Transform at = go.transform;
		
		ScorePoint scrpoint = scorepoint.GetComponent<ScorePoint>();
		scrpoint.setPointText(points);
		GameObject inst = Instantiate(scorepoint, this.transform.position, this.transform.rotation) as GameObject;
		inst.transform.parent = at;
		inst.transform.localPosition = new Vector3(0,0,2);
	}
}
