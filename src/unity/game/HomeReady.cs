/*
 * On Start, this state switches straight to playPlay through the inherited invoke.
 */
namespace norletia.unity.game {
    public class HomeReady : norletia.unity.x.PlayState {
        public HomeReady() { }

        private void Start() {
            _Start();
        }

        private void _Start() {
            invoke(norletia.unity.x.Play.State.playPlay);
        }
    }
}
