/*
 * Play state that waits one frame at a time until pending unit and mine caches have finished. It
 * then clears both caching flags, adds the cached units and mines to the level and fires onFree.
 */
using System.Collections;

using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.game {
public class Level1Play : PlayState {
    private EventBus eventbus;
    
    private void Awake() {
        _Awake();
    }

    private void Start() {
        _Start();
    }

    private void _Awake() {
        eventbus = FindObjectOfType<EventBus>();
    }

    private void _Start() {
        StartCoroutine(coCacheComplete());
    }

    private IEnumerator coCacheComplete() {
        // With neither flag set, the loop is skipped and everything below runs in the same frame
        // that StartCoroutine is called.
        if (UnitsManager.instance.cacheunits || MinesManager.instance.cachemines) {
            while (!(UnitsManager.instance.isCacheFinished()
                && MinesManager.instance.isCacheFinished())) {
                yield return null;
            } 
        }

        // Clearing the flags makes later plays skip fetching until a reload sets them again.
        UnitsManager.instance.cacheunits = false;
        MinesManager.instance.cachemines = false;
        UnitsManager.instance.addUnits();
        MinesManager.instance.addMines();

        eventbus.fire("onFree");
    }
   
}

}
