/*
 * Defines the event names shared through the EventBus and plays named hit sounds. Start caches
 * every AudioSource on this object and finds the Game. onBopper and onBigBopper then play each
 * source whose clip is named Bopper or BigBopper, only while the sound option is on.
 */
using UnityEngine;
using norletia.unity.game;
using norletia.unity.x;

namespace norletia.unity.boppers {
	public class Boppers : MonoBehaviour {
		
		
		public const string BOPPER_EVENT_POINTS = "onBopperPoints";
		public const string BOPPER_EVENT_SCORE = "onBopperScore";
		public const string BOPPER_EVENT_SCOREPOINT = "onBopperScorePoint";
		public const string BOPPER_EVENT_WIN = "onBopperWin";
		public const string BOPPER_EVENT_LOSE = "onBopperLose";
		public const string BOPPER_EVENT_GAMEOVER = "onBopperGameOver";
		public const string BOPPER_EVENT_BALLHITBOTTOM = "onBopperBallHitBottom";
		
		
		private AudioSource[] clips;
		
		private Game game;
		
		public Boppers() {}
		
		void Start() {
			_Start();
		}
		
		public void onBopper() {
			_onBopper();
		}
		
		public void onBigBopper() {
			_onBigBopper();
		}
		
		private void _Start() {
			this.clips = GetComponents<AudioSource>();
			this.game = FindObjectOfType(typeof(Game)) as Game;
		}
		
		private void _onBopper() {
			_play("Bopper");
		}
		
		private void _onBigBopper() {
			_play("BigBopper");
		}
		
		private void _play(string name) {
			
			// Nothing plays before Start has cached the sources, or while the player's sound
			// option is off.
			if (this.clips == null || !this.game.xdata.data.optionsinfo.soundOn) {
				return;
			}
			
			foreach (AudioSource clip in this.clips) {
				// Match is by exact clip asset name; every source with that name plays.
				if (name.Equals(clip.clip.name)) {
					clip.Play();
				}
			}
						
		}
		
	}
}
