/*
 * Opens and closes the level-choice dialog and starts play. Each level button stores the
 * difficulty in the model and logs a start event. enterGame then resets the play count, prepares
 * cached loading of units and mines, and loads Level1.
 */
using UnityEngine;
using norletia.unity;
using norletia.unity.game;

namespace norletia.unity.levels {
	public class LevelsView : MonoBehaviour {
		#region public declarations
		public GameObject levelsui;
		#endregion
		#region protected declarations
		#endregion
		#region private declarations
		#endregion
		#region constructor
		#endregion
		#region MonoBehaviour
		#endregion
		#region public methods
		public void onPlay() {
			_onPlay();
		}
		public void onDialogClose() {
			_onDialogClose();
		}
		public void onLevelEasy() {
			_onLevelEasy();
		}
		public void onLevelMedium() {
			_onLevelMedium();
		}
		public void onLevelHard() {
			_onLevelHard();
		}
		#endregion
		#region private methods
		private void _onPlay() {
			levelsui.SetActive(true);
		}
		private void _onDialogClose() {
			levelsui.SetActive(false);
		}
		private void _onLevelEasy() {
			Model.instance.level = Model.Level.EASY;
			Singleton<AnalyticsManager>.instance.logevent("Easy", "Start", string.Empty, 0);
			enterGame();
		}
		private void _onLevelMedium() {
			Model.instance.level = Model.Level.MEDIUM;
			Singleton<AnalyticsManager>.instance.logevent("MEDIUM", "Start", string.Empty, 0);
			enterGame();
		}
		private void _onLevelHard() {
			Model.instance.level = Model.Level.HARD;
			Singleton<AnalyticsManager>.instance.logevent("HARD", "Start", string.Empty, 0);
			enterGame();
		}
		private void enterGame() {
			
			// The count must restart at zero here because NewHighScoreView ends the round when it
			// reaches 5.
			Model.instance.levelplayedtime = 0;
			// Caching is switched on before each prepare call, and both run before the scene
			// loads.
			UnitsManager.instance.cacheunits = true;
			UnitsManager.instance.prepareLoadUnits();
			MinesManager.instance.cachemines = true;
			MinesManager.instance.prepareLoadMines();
			
			Application.LoadLevel("Level1");
		}
		#endregion
	}
}
