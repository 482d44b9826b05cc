/*
 * Runs the fetch step of the play sequence. A game that is not fresh asks XService for status,
 * then fetches units, then mines, each step started from the previous step's callback, while a
 * fresh game goes straight to playReady. Failures and the end of the chain request playReady
 * through PlayState.invoke, so a failed step still moves the sequence on. Awake finds the
 * inventory, event bus and service in the scene, and they are handed to FetchUnits and FetchMines.
 */
#define VERBOSE
using System;
using System.Linq;
using System.Xml.Serialization;

using UnityEngine;

using norletia.unity.game;
using norletia.unity.x;

namespace norletia.unity.game
{
public class HomeFetch : PlayState, Service.Callback, FetchMinesHandler, FetchUnitsHandler
{
	Inventory inventory;
	EventBus eventbus;
	XService xservice;

	void Awake ()
	{
	    _Awake();
	}

	void Start()
	{
	    _Start();
	}

	// from Service.Callback
	public void onCompleted (Service service, string json)
	{
		this._onCompleted (service, json);
	}
	public void onFailed (Service service)
	{
		this._onFailed (service);
	}

	// from FetchMinesHandler
	public void onFetched(FetchMines fetchmines)
	{
		this._onFetched (fetchmines);
	}

	// from FetchUnitsHandler
	public void onFetched(FetchUnits fetchunits)
	{
		this._onFetched (fetchunits);
	}

	void _Awake ()
	{
        inventory = (Inventory)GameObject.FindObjectOfType (typeof(Inventory));
        eventbus = (EventBus)GameObject.FindObjectOfType (typeof(EventBus));
        xservice = (XService)GameObject.FindObjectOfType(typeof(XService));
	}

	void _Start()
	{
		if (Model.instance.iscurrentgamefresh == false)
		{
			xservice.status(this);
		}
		else
		{
		    // A fresh game skips every server call.
		    this.invoke (Play.State.playReady);
		}
	}

	void _onCompleted (Service _service, string json)
	{
		if (json != null)
		{
            JSONObject jobject = new JSONObject (json);
            Result result = Result.fromJSON(jobject);
            // A nonzero error code takes the failure path instead of continuing the chain.
            if (result.errorcode != 0)
            {
                _onFailed (_service);
                return;
            }
            JSONObject jstatus = jobject.GetField ("status");
            Status status = Status.fromJSON(jstatus);
			DBG.m (string.Empty + status);

			new FetchUnits (this, inventory, eventbus).go (xservice, false);
		}
		else
		{
			_onFailed (_service);
		}
	}
	
	void _onFailed (Service _service)
	{
	    this.invoke (Play.State.playReady);
	}

	void _onFetched (FetchUnits fetchunits)
	{
		if (fetchunits != null)
		{
			// Mines are fetched only once units come back non-null; a null units result skips the
			// mines step.
			new FetchMines (this, inventory, eventbus).go (xservice, false);
		}
		else
		{
		    this.invoke (Play.State.playReady);
		}
	}

	void _onFetched (FetchMines fetchmines)
	{
        this.invoke (Play.State.playReady);
	}
}
}
