/*
 * Controller for a network error scene whose one action, onPrev, returns to the Home scene.
 */
using UnityEngine;

namespace norletia.unity.game {
public class NetworkError : MonoBehaviour {


// Unity methods
	private void Start() {
		_Start();
    }

// event handlers

    public void onPrev() {
        _onPrev();
    }

// private methods
	
    private void _Start() {
    }

    private void _onPrev() {
        Application.LoadLevel("Home");      
    }
}

}
