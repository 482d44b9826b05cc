/*
 * Scene controller for Level1. While it is enabled it applies its own gravity and keeps an ad
 * loaded and ticking, and on disable it restores the previous gravity and closes the ad.
 * Model.instance.levelplayedtime counts plays of the level. Reset and reload set that count to
 * zero before loading the scene again, and reload also turns unit and mine caching back on. Escape
 * or onPrev returns to Home.
 */
using UnityEngine;

using norletia.unity.x;
using norletia.unity.boppers;
using norletia.unity.game;

namespace norletia.unity.game {
public class Level1 : MonoBehaviour {

// fields
	
   private Vector3 restoregravity;

    private Game game;
    private EventBus eventbus;

    /// <summary>
    /// Gravity used while this level is enabled; the default pulls 9.81 downward along y.
    /// </summary>
    public Vector3 gravity = new Vector3(0,-9.81f,0);

// Unity methods
	private void Awake() {
		_Awake();
    }

    private void OnEnable() {
        _OnEnable();
    }

    private void Update() {
        _Update();
    }

    private void OnDisable() {
        _OnDisable();
    }

    private void Start() {
        _Start();
    }

// event handlers

    public void onPrev() {
        _onPrev();
    }

    public void onReset() {
        _onReset();
    }

    public void onReload() {
        _onReload();
    }

// private methods  
	
    private void _Awake() {
        game = FindObjectOfType<Game>();
        eventbus = FindObjectOfType<EventBus>();
    }

    private void _Start() {
        // Start runs after OnEnable, so on the first play the points carry the count already
        // incremented to 1.
        eventbus.fire("onLevelStart", new Points(Model.instance.levelplayedtime));        
    }
    
    private void _OnEnable() {
        // The previous gravity is saved before it is overwritten so OnDisable can put it back.
        restoregravity = Physics.gravity;
        Physics.gravity = gravity;
        AdManager.instance.loadAd();
        // Points are reset only when the count is zero, which means the first play or a play right
        // after a reset or reload.
        if (Model.instance.levelplayedtime == 0) {
            game.onBopperResetPoints();            
        }
        Model.instance.levelplayedtime++;
        Model.instance.hitghost = false;
        Model.instance.hitcannon = false;
    }

    private void _Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            _onPrev();               
        }
        AdManager.instance.tick();
    }

    private void _OnDisable() {
        Physics.gravity = restoregravity;
        AdManager.instance.closeAd();
    }

    private void _onPrev() {
        Application.LoadLevel("Home");      
    }

    private void _onReset() {
        Model.instance.levelplayedtime = 0;
        Application.LoadLevel("Level1");     
    }

    private void _onReload() {
		Model.instance.levelplayedtime = 0;
		// The flags are set before the scene loads so that Level1Fetch downloads units and mines
		// again.
		UnitsManager.instance.cacheunits = true;
		UnitsManager.instance.prepareLoadUnits();
		MinesManager.instance.cachemines =true;
		MinesManager.instance.prepareLoadMines();
        Application.LoadLevel("Level1");
    }
}

}
