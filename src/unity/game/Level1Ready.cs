/*
 * Ready state that passes control straight on to the play state.
 */
using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.game {
public class Level1Ready : PlayState {

    private void Start() {
        _Start();
    }
      
    private void _Start() {
        invoke(Play.State.playPlay);
    }

}

}
