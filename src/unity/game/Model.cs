/*
 * Holds shared game state in one static instance: the chosen level, leaderboard, player name and
 * flags, plus a day-long freshness window.
 */
using System;
using norletia.unity.leaderboard;
using norletia.unity.morejargon;
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.game {
	public class Model {

		public enum Level { ALL, EASY, MEDIUM, HARD };
		
		public static readonly Model instance = new Model();
		
		public Level level = Level.ALL;

		public norletia.unity.leaderboard.LeaderBoard leaderboard;

		public string	username = string.Empty;
		public int levelplayedtime = 0;
		public bool hitghost = false;
		public bool hitcannon = false;
		
		public bool iscurrentgamefresh = false;
		private long timemark = 0;
		
		public bool isGameFresh () {
			return _isGameFresh();
		}
		
		/// <summary>
		/// The first call starts the window and returns false, and calls within a day return true.
		/// Once a day has passed, the window restarts and false is returned. Example: start at
		/// noon, true at 2 pm, false at noon the next day.
		/// </summary>
		private bool _isGameFresh(){
			
			long now = DateTime.Now.Ticks;
			
			// false
			if (timemark==0){
				timemark = now;
				iscurrentgamefresh = false;
				return false;
			}
			
			// false
			long diff = now - timemark;
			
			if(new TimeSpan(diff).TotalDays >= 1){
				timemark = now;
				iscurrentgamefresh = false;
				return false;
			}
			
			iscurrentgamefresh = true;
			return true;
		}
	}
}
