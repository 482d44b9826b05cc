using UnityEngine;



namespace norletia.unity.boppers.units
{
	public class Post : norletia.unity.x.Unit {

		private AudioSource hit;
		
/*-------------------------------------------------------------------------*/
//   u n i t y	
		void Start() {
			_Start();
		}	


/*-------------------------------------------------------------------------*/
//   e v e n t s
		public void onHitPost() {
			_onHitPost();
		}
		

/*-------------------------------------------------------------------------*/
//   p r i v a t e   i m p l s	
		private void _Start() {
			// Picks the AudioSource whose clip is named "Hit"; if several match, the last one
			// wins.
			var l = this.GetComponents<AudioSource>();
			if(l != null) {
				foreach(var c in l) {
					if(c == null) continue;
					if("Hit".Equals(c.clip.name)) hit = c;
				}
			}
	    }

		private void _onHitPost() {
			// With no matching source the post stays silent.
			if(hit != null) {
				// Plays only while sound is enabled in the player's options.
				if(this.game.xdata.data.optionsinfo.soundOn) {
					hit.Play();
				}
			}
		}
	}
}
