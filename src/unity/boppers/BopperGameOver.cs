/*
 * Data carrier for how a bopper round ended: the case given at construction, plus text and an
 * image set separately.
 */
using UnityEngine;

namespace norletia.unity.boppers {
	
	public class BopperGameOver : Object {
		
		public string gameovertext;
		public BopperGameOevrCase gameovercase;
		public Sprite gameoverimage;
		
		public BopperGameOver(BopperGameOevrCase gameovercase) {
			this.gameovercase = gameovercase;
		}
		
		public enum BopperGameOevrCase {
			NEXT, HOLE, YELLOWCARD, GOAL, BOTTOM, GOALIE, NONE
		}
		
	}
}
