/*
 * Shows the game-over panel. The event payload is cast to BopperGameOver, and its text and sprite
 * are copied into the panel before the panel is made active.
 */
using UnityEngine;

namespace norletia.unity.boppers.units
{
	public class GameOver : norletia.unity.x.Unit {
		
		public GameObject gameOverUI;
		public TextMesh gameOverText;
		public SpriteRenderer gameOverImage;

		public GameOver() : base() {
		}

		
/*-------------------------------------------------------------------------*/
//   e v e n t s	
		public void onGameOver(UnityEngine.Object o) {
			_onGameOver(o);
		}
		

/*-------------------------------------------------------------------------*/
//   private impls	
		private void _onGameOver(UnityEngine.Object o) {
			// A payload of any other type throws here, before the panel changes.
			BopperGameOver beo = (BopperGameOver)o;
			gameOverText.text = beo.gameovertext;
			gameOverImage.sprite = beo.gameoverimage;
			gameOverUI.SetActive(true);
		}
	}
}
