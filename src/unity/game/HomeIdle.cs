/*
 * First play state: on Start it fires "onBusy" unless the game is fresh, then requests playFetch,
 * which also destroys this object after PlayState's delay.
 */
#define VERBOSE

using UnityEngine;

using norletia.unity.game;
using norletia.unity.x;

namespace norletia.unity.game
{
public class HomeIdle : PlayState
{
    EventBus eventbus;

	void Awake ()
	{
	    _Awake();
	}
	
	void Start ()
	{
	    _Start();
	}

	void _Awake()
	{
        eventbus = (EventBus) GameObject.FindObjectOfType (typeof(EventBus));
	}
	
	void _Start()
	{
    	if(Model.instance.isGameFresh() == false)
    	{
    	    eventbus.fire ("onBusy");
    	}
        invoke (Play.State.playFetch);
	}
}
}
