/*
 * Plays game audio from two AudioSources: the looping march track as music and bump as a one-shot
 * effect. Each is gated by the sound or music option, read from the scene's Game object on every
 * call. The constructor publishes the component as SFX.instance for callers such as the options
 * view.
 */
using UnityEngine;

namespace norletia.unity.game {
	public class SFX : MonoBehaviour {
		
		public static SFX instance; 
		public SFX(){
			instance = this;
		}

		public enum Sounds {
			BUMP,
			MARCH,
		}
		
		public AudioSource bump;
		public AudioSource march;
		
		public void playMusic(){
			_playMusic();
		}
		
		public void playSFX( SFX.Sounds sound ){
			_playSFX(sound);
		}
		
		public void ceaseSFX(){
			_ceaseSFX();
		}
		
		public void ceaseMusic(){
			_ceaseMusic();
		}
		
		// impl
		private void _playMusic(){
			
			Game game = (Game)FindObjectOfType(typeof(Game));
			if (!game.xdata.data.optionsinfo.musicOn){
				return;
			}
			
			march.loop = true;
			march.Play();
		}
		
		private void _playSFX( SFX.Sounds sound ){
			
			Game game = (Game)FindObjectOfType(typeof(Game));
			if (!game.xdata.data.optionsinfo.soundOn){
				return;
			}
			
			AudioSource a = null;
			switch (sound){
			case SFX.Sounds.BUMP : a = bump; break;
			// MARCH is the music track, started only through playMusic, so asking for it as an
			// effect does nothing.
			case SFX.Sounds.MARCH : return;
			default : break;
			}
			
			if (a!=null){
				a.loop = false;
				a.Play();
			}
		}
		
		private void _ceaseSFX(){
			
			AudioSource[] sources = GetComponents<AudioSource>();
			if (sources!=null){
				
				foreach (AudioSource a in sources){
					
					// Skipping march lets sound be turned off while music keeps playing.
					if (a == march){
						continue;
					}
					a.Stop();
				}
			}
		}
		
		private void _ceaseMusic(){	
			march.Stop();
		}
	}
}
