/*
 * Sends screen views, events, scores and session changes to a GoogleAnalyticsForApps tracker. The
 * tracker is made in Start, or in the first pause callback if that comes first. Every tracking
 * call is skipped while the tracker is null or useanalytics is false.
 */
using UnityEngine;
using norletia.unity.game;
using norletia.unity.x;

namespace norletia.unity.game
{
	public class AnalyticsManager : Singleton<AnalyticsManager> {

		private const string appname = "Drop Kick";
		private const string appid = "com.example.freekick";
		private const string analyticsID = "YOUR_ANALYTICS_TRACKING_ID";
		private const string appversion = "01.00.01";
		
		private GoogleAnalyticsForApps ga;
		
		private bool useanalytics = true;
		
/*-------------------------------------------------------------------------*/
//   u n i t y	
		void Start() {
			_Start();
		}
		
		void OnApplicationPause(bool pauseStatus) {
			// The flag is negated on the way in, so resuming passes true to TrackSession and
			// pausing passes false.
			this.session(pauseStatus);
		}	
		
		
/*-------------------------------------------------------------------------*/
//   p u b l i c	
		public void ScreenView(string screen) {
			_ScreenView(screen);
		}	
		
		
		public void score(string level, int score) {
			_score(level, score);
		}	
		
		public void logevent(string category, string action = "", string label = "", int value = 0) {
			_logEvent(category, action, label, value);
		}		
		
		
/*-------------------------------------------------------------------------*/
//   p r i v a t e 	
		private void _Start() {
			if(!useanalytics) return;
			if(ga == null) {
				ga = new GoogleAnalyticsForApps(analyticsID, appname, appid, appversion, Singleton<AnalyticsManager>.instance);
			}
		}	
		
		
		private void _ScreenView(string screen) {
			if(useanalytics && ga != null) {
				ga.TrackAppview(screen);
			}
		}	
		
		private void _logEvent(string category, string action = "", string label = "", int value = 0) {
			if(useanalytics && ga != null) {
				ga.TrackEvent(category, action, label, value);
			}
		}	
		
		private void session(bool pause) {
			if(!useanalytics) return;
			if(ga == null) {
				ga = new GoogleAnalyticsForApps(analyticsID, appname, appid, appversion, Singleton<AnalyticsManager>.instance);
			}
			
			ga.TrackSession(!pause, "Session");
		}
		
		private void _score(string level, int score) {
			if(useanalytics && ga != null) {
				// The level name becomes the event category, with an empty action and the score as
				// the value; for example, score("hard", 1200) sends category hard, label Score,
				// value 1200.
				ga.TrackEvent("" + level, "", "Score", score);
			}
		}
	}
}
