/*
 * Runs the options dialog. It shows the current sound, music and opt-in choices as paired on/off
 * sprites. Each toggle flips its setting, applies it to audio or the opt-in manager, then repaints
 * the buttons. The Game object found in Awake holds the sound and music flags, so Awake must run
 * before any handler.
 */
using UnityEngine;
using norletia.unity.x;
using norletia.unity.game;
using norletia.unity.sessionm;

namespace norletia.unity.options {
	public class OptionsView : MonoBehaviour {
		
		private Game game;
		
		public SpriteRenderer soundOn;
		public SpriteRenderer soundOff;
		
		public SpriteRenderer musicOn;
		public SpriteRenderer musicOff;
		
		public SpriteRenderer optOn;
		public SpriteRenderer optOff;
		
		public GameObject optionsui;
		
		public GameObject sessionMOptin;
		
		public Sprite onSel;
		public Sprite offSel;
		public Sprite onNor;
		public Sprite offNor;
		
		public void onOptions(){
			_onOptions();
		}
		
		public void onDialogClose(){
			_onDialogClose();
		}
		
		public void onSoundToggle(){
			_onSoundToggle();
		}
		
		public void onMusicToggle(){
			_onMusicToggle();
		}

		public void onOptToggle(){
			_OptToggle();
		}
		
		void Awake () {
			_Awake();
		}
		
		void Update(){
			_Update();
		}
		
		// impl
		private void _Awake(){
			this.game = (Game)FindObjectOfType(typeof(Game));
		}
		
		/// <summary>
		/// Checked every frame, so the opt-in row appears or hides as the service becomes
		/// available.
		/// </summary>
		private void _Update(){
			sessionMOptin.SetActive(SessionMManager.instance.available());	
		}
		
		public void _onOptions(){
			setButtons();
			
			optionsui.SetActive(true);
		}
		
		private void _onDialogClose(){
			optionsui.SetActive(false);
		}
		
		/// <summary>
		/// Each pair highlights the side that matches the setting: with sound on, soundOn shows
		/// onSel and soundOff shows offNor; with sound off they show onNor and offSel.
		/// </summary>
		private void setButtons(){
			soundOn.sprite = (game.xdata.data.optionsinfo.soundOn ? onSel : onNor);
			soundOff.sprite = (game.xdata.data.optionsinfo.soundOn ? offNor : offSel);
			
			musicOn.sprite = (game.xdata.data.optionsinfo.musicOn ? onSel : onNor);
			musicOff.sprite = (game.xdata.data.optionsinfo.musicOn ? offNor : offSel);

			optOn.sprite = (SessionMManager.instance.Opted() ? onSel : onNor);
			optOff.sprite = (SessionMManager.instance.Opted() ? offNor : offSel);
		}
		
		private void _onSoundToggle(){
			game.xdata.data.optionsinfo.soundOn = !game.xdata.data.optionsinfo.soundOn;
			
			// Turning sound off stops effects that are already playing, since SFX only checks the
			// flag when a sound starts.
			if (!game.xdata.data.optionsinfo.soundOn){
				SFX.instance.ceaseSFX();
			}

			setButtons();
		}
		
		private void _onMusicToggle(){
			game.xdata.data.optionsinfo.musicOn = !game.xdata.data.optionsinfo.musicOn;
			
			if (!game.xdata.data.optionsinfo.musicOn){
				SFX.instance.ceaseMusic();
			} else {
				SFX.instance.playMusic();
			}
			
			setButtons();
		}
		
		private void _OptToggle(){
			SessionMManager.instance.Opt();
			
			setButtons();
		}
	}
}
