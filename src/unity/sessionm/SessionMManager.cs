/*
 * Wraps the achievement SDK. SDK events set whether a session is usable and queue unclaimed
 * achievements, which the achievement view takes one at a time through getAchievement. Actions are
 * logged only while a session is usable and the player has opted in, and score turns a level and
 * score into one of those actions. The opt-in choice is stored in PlayerPrefs and restored in
 * Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using norletia.unity.game;

namespace norletia.unity.sessionm {

	public class SessionMManager : Singleton<SessionMManager> {
		
		bool sessionMAvailable = false;
		
		private readonly List<IAchievementData> unclaimedAchievements = new List<IAchievementData>();
		
		private bool optIn = true;
		
		public bool available(){
			return sessionMAvailable;
		}
		
		public void showPortal(){
			_showPortal();
		}

		public void logAction(string action){
			_logAction(action);
		}
	
		public void Opt(){
			_Opt();
		}

		public bool Opted(){
			return optIn;
		}

		public IAchievementData getAchievement(){
			return _getAchievement();
		}
		
		public void score(Model.Level level, int score){
			_score(level, score);
		}

		public override void Awake () {
			base.Awake();
			_Awake();
		}

		/// <summary>
		/// Handlers go onto static events, so they are added on enable and removed on disable; this
		/// keeps a disabled or destroyed manager from being called.
		/// </summary>
		void OnEnable(){
			_installListeners();
		}
		
		void OnDisable(){
			_removeListeners();
		}
		
		void OnApplicationPause(bool pause){
			_OnApplicationPause(pause);
		}
		
		// impl
		private void _Awake(){
			string stored = PlayerPrefs.GetString("sessionm_optin");
			// bool.ToString writes "True" or "False", so only a stored "False" opts out. A key
			// that was never written does not match it and leaves the player opted in.
			this.optIn = stored == null || !stored.Equals(false.ToString()); 
		}
		
		private void _installListeners(){
			SessionMEventListener.NotifyUnclaimedAchievementDataUpdated += this.NotifyUnclaimedAchievementDataUpdated;
			SessionMEventListener.NotifySessionStateChanged += this.NotifySessionStateChanged;
			SessionMEventListener.NotifySessionError += this.NotifySessionError;
		}
		
		private void _removeListeners(){
			SessionMEventListener.NotifyUnclaimedAchievementDataUpdated -= this.NotifyUnclaimedAchievementDataUpdated;
			SessionMEventListener.NotifySessionStateChanged -= this.NotifySessionStateChanged;
			SessionMEventListener.NotifySessionError -= this.NotifySessionError;
		}
		
		private void _OnApplicationPause(bool pause){
		}
		
		private void _Opt(){
			this.optIn = !this.optIn;
			// Saved right away so the choice survives restarts.
			PlayerPrefs.SetString("sessionm_optin",optIn.ToString());
		}
		
		private void _showPortal(){
			
			if (sessionMAvailable){
				
				try {
					SessionM.GetInstance().ShowPortal();
				} catch (System.Exception x){
					Debug.Log ("Error showing portal: "+x);
				}
			}
			
		}

		private void _logAction(string action){
			
			if (action==null || action.Length==0){
				return;
			}
			
			if (sessionMAvailable && optIn){
				try {
					SessionM.GetInstance().LogAction(action);
				} catch (System.Exception x){
					Debug.Log ("Error Logging action: "+x);
				}
			}
		}
		
		private IAchievementData _getAchievement() {
			// Queue order: the oldest unclaimed achievement is removed and returned, or null when
			// the queue is empty.
			IAchievementData achieve = null;
			if (unclaimedAchievements.Count > 0){
				achieve = unclaimedAchievements[0];
				unclaimedAchievements.RemoveAt(0);
			}
			return achieve;
		}
		
		private void _score(Model.Level level, int score){
			
			string action = null;
			// A score above the level's threshold logs the Score action, otherwise the Play
			// action: easy 4000 gives PlayEasy and 4001 gives ScoreEasy. Level ALL logs nothing.
			switch (level){
				case Model.Level.EASY : 
				
					if (score > 4000){
						action = "ScoreEasy";
					}else{
						action = "PlayEasy";
					} break;
					
				case Model.Level.MEDIUM : 
					if (score > 6500){
						action = "ScoreMedium";
					}else{
						action = "PlayMedium";
					} break;
					
				case Model.Level.HARD : 
					if (score > 10000){
						action = "ScoreHard";
					}else{
						action = "PlayHard";
					} break;
					
				default : break;
			}
			
			if (action!=null){
				this._logAction(action);
			}
		}

        private void NotifySessionStateChanged(SessionState state)
        {
			//does not reflect all available states, but has different meaning depending on which state we're in.
			sessionMAvailable = (state == SessionState.PARTIAL ||
				state == SessionState.STARTED);
        }
 
		/// <summary>
		/// An error marks the session unusable until the next state change sets the flag again.
		/// </summary>
		private void NotifySessionError (int code, string description)
        {
            sessionMAvailable = false;
        }
 
        private void NotifyUnclaimedAchievementDataUpdated (IAchievementData achievementData)
        {
            unclaimedAchievements.Add(achievementData);
		}
	}
}
