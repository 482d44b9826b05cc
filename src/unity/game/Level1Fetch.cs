/*
 * Fetch step of the level's play states. It fetches units when unit caching is on, and then mines
 * when mine caching is on. Once nothing more is needed it moves to the ready state. The mine
 * result is not inspected, so the state advances whether or not that fetch succeeded.
 */
using UnityEngine;

using norletia.unity.x;
using norletia.unity.game;

namespace norletia.unity.game {
public class Level1Fetch : PlayState, FetchMinesHandler, FetchUnitsHandler {

    private Inventory inventory;
    private EventBus eventbus;
    private XService xservice;

    private void Awake() {
        _Awake();
    }

    private void Start() {
        _Start();
    }

    public void onFetched(FetchUnits fetchunits) {
        _onFetched(fetchunits);
    }

    public void onFetched(FetchMines fetchmines) {
        _onFetched(fetchmines);
    }

    private void _Awake() {
        inventory =  FindObjectOfType<Inventory>();
        eventbus = FindObjectOfType<EventBus>(); 
        xservice = FindObjectOfType<XService>();
    }

    private void _Start() {
        if (UnitsManager.instance.cacheunits) {
            new FetchUnits(this, inventory, eventbus).go(xservice, true);
        }
        else {
            invoke(Play.State.playReady);
        }
    }

    private void _onFetched(FetchUnits fetchunits) {
        // A null result means the unit fetch failed, so the mine fetch is skipped and the level
        // moves straight to ready.
        if (fetchunits != null) {
            if (MinesManager.instance.cachemines) {
                new FetchMines(this, inventory, eventbus).go(xservice, true);
            }
            else {
                invoke(Play.State.playReady);
            }
        }
        else {
            invoke(Play.State.playReady);
        }
    }

    private void _onFetched(FetchMines fetchmines) {
            invoke(Play.State.playReady);
    }

}

}
