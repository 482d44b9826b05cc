/*
 * As the home play state, on Start it fires "onFree" on the scene's event bus and starts the
 * music.
 */
using UnityEngine;

namespace norletia.unity.game {
    public class HomePlay : norletia.unity.x.PlayState {
        private norletia.unity.x.EventBus eventbus;
        public HomePlay() {}

        private void Awake() {
            _Awake();
        }

        private void Start() {
            _Start();
        }

        private void _Awake() {
			// Awake runs before Start, so the bus is found before it is used.
			eventbus = FindObjectOfType<norletia.unity.x.EventBus>();
        }

        private void _Start() {
            eventbus.fire("onFree");
            SFX.instance.playMusic();
        }
    }
}
