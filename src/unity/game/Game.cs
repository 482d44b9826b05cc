/*
 * Keeps the player's score in the shared data object and broadcasts it over the event bus. At
 * start it finds the scene's event bus and announces the saved score. Each points event then adds
 * to the score, clamps it at zero and announces the new total, unless stopbopperpoints is set. A
 * separate handler restores a ghosted ball to full opacity, clears the model's ghost flag and
 * turns every dock's capsule collider back into a solid collider.
 */
using UnityEngine;
using norletia.unity;
using norletia.unity.x;
using norletia.unity.boppers;

namespace norletia.unity.game {
	public class Game : MonoBehaviour {
		#region public declarations
		public XData xdata;
		/// <summary>
		/// When true, incoming points are ignored; NewHighScoreView sets it at the end of play so
		/// the final score stays fixed.
		/// </summary>
		public bool stopbopperpoints = false;
		#endregion
		#region protected declarations

		#endregion
		#region private declarations
		private EventBus eventbus = null;
		public bool soundOn = true;
		public bool musicOn = true;
		#endregion
		#region constructor
		#endregion
		#region MonoBehaviour
		void Start () {
	        _Start();
		}
		#endregion
		#region public methods
		public void onBopperPoints(Object o) {
			_onBopperPoints(o);
		}
		public void onBopperResetPoints() {
			_onBopperResetPoints();
		}
		public void onMineGhostExitReset(Object o) {
			_onMineGhostExitReset(o);
		}
		#endregion
		#region private methods
		private void _Start() {
			eventbus = (EventBus) FindObjectOfType(typeof(EventBus));
			eventbus.fire("onBopperScore", new Points(xdata.data.player.score));
			stopbopperpoints = false;
		}
		private void _onBopperPoints(Object o) {
			if (stopbopperpoints) return;
			try {
				Points pts = (Points)o;
				xdata.data.player.score += pts.value;
				// The clamp keeps the score from going negative: a score of 30 plus a penalty of
				// -50 gives -20, which is stored as 0.
				xdata.data.player.score = Mathf.Max(xdata.data.player.score, 0);
				eventbus.fire("onBopperScore", new Points(xdata.data.player.score));
			}catch(System.Exception e) {
				DBG.m(e);
			}
		}
		private void _onBopperResetPoints() {
			xdata.data.player.score = 0;
		}
		private void _onMineGhostExitReset(Object o) {
			Collider other = (Collider)o;
			
			Ball ball = other.GetComponent<Ball>();
			if(ball != null) {
				Color c = ball.renderer.material.color;
				c.a = 1.0f;
				ball.renderer.material.color = c;
				Model.instance.hitghost = false;
			
        		Docks docks = FindObjectOfType<Docks>();
				if(docks != null) {
					Dockables dockables = docks.dockables;
					Dockable[] ds = dockables.GetComponentsInChildren<Dockable>();
					foreach(Dockable dockable in ds) { 
						CapsuleCollider cc = dockable.GetComponent<CapsuleCollider>();
						if(cc != null) {
							cc.isTrigger = false;
						}	
					}
				}
			}
		}
		#endregion
	}
}
