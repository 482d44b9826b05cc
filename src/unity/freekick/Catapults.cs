/*
 * Shows the left or right catapult to match the side the ball field is on, and stores that side in
 * the level data. Start restores the stored side, ball-field events set or switch it, and a kick
 * plays the attached sound when sound is on.
 */
using UnityEngine;
using System;
using norletia.unity.x;
using norletia.unity.game;

namespace norletia.unity.freekick
{
	public class Catapults : MonoBehaviour
	{
		public GameObject catapultL;
		public GameObject catapultR;

		AudioSource clip;

		private Game game;


		void Awake() { 
			_Awake();
		}

		void Start() { 
			_Start();
		}

		public void onBallfieldToLeft() { 
			_onBallfieldToLeft(); 
		}

		public void onBallfieldToRight() { 
			_onBallfieldToRight(); 
		}

		public void onBallfieldSwitch() { 
			_onBallfieldSwitch(); 
		}

		public void onKickBall() { 
			_onKickBall(); 
		}

		void _Awake() {

			// The sound played on kicks is the first AudioSource on this object.
			clip = GetComponent<AudioSource>();

			this.game = FindObjectOfType<Game>();
		}


		void _Start() {
			bool ballonright = false;
			// A missing levelinfo, or any exception while reading it, falls back to the left side.
			try {
				ballonright = (this.game.xdata.data.levelinfo != null) ? this.game.xdata.data.levelinfo.ballonright : false;
			} catch (Exception e) {
				DBG.m(e);
			}

			catapultL.SetActive(!ballonright);
			catapultR.SetActive(ballonright);
		}


		void _onBallfieldToLeft() { 

			this.game.xdata.data.levelinfo.ballonright = false;

			catapultL.SetActive(true);
			catapultR.SetActive(false);
		}

		void _onBallfieldToRight() {

			this.game.xdata.data.levelinfo.ballonright = true;

			catapultL.SetActive(false);
			catapultR.SetActive(true);
		}

		void _onBallfieldSwitch() {
			// The side shown is read, as Ballfields hears the same event and changes the stored side.
			if (catapultR.activeSelf) {
				_onBallfieldToLeft();
			} else {
				_onBallfieldToRight();
			}
		}

		void _onKickBall() {
			if (this.game.xdata.data.optionsinfo.soundOn) {
	            clip.Play();
			}
		}
	}

}
