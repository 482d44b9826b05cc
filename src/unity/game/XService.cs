#define VERBOSE
using System;
using System.Collections;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using System.Collections.Generic;

using norletia.unity.game;
using norletia.unity.x;

namespace norletia.unity.game
{
public class XService : Service
{
	string bucket;
	string owner;
	string host = "data.example";
	int selectioncount = 50;

    void Awake()
	{
		_Awake ();
	}
	
    public void status(Service.Callback callback)
	{
        _status (callback);
    }

	public void units (Service.Callback callback, bool withselection)
	{
		_units (callback,  withselection);
	}

	public void mines (Service.Callback callback, bool withselection)
	{
		_mines (callback,  withselection);
	}

	public string service(bool offline)
	{
		return _service (offline);
	}
	
	public string storageurl(string objectid)
	{
        return _storageurl (objectid);
	}

	void _Awake ()
	{
		Configuration configuration = (Configuration)UnityEngine.Object.FindObjectOfType (typeof(Configuration));

		if (configuration.server == Configuration.ServerType.STAGE)
		{
			host = "data-stage.example";
		}
		else if (configuration.server == Configuration.ServerType.OFFLINE)
		{
			offline = true;
		}
		checknetworking();
		if (offline == true)
		{
			DBG.m ("<OFFLINE>");
		}
        bucket = "norletia-boppers-" + platform();
		owner = "norletia.freekick";
	}

	void _status(Service.Callback callback)
	{
		this.StartCoroutine (coStatus (callback));
	}

	IEnumerator coStatus(Service.Callback callback)
	{
    	bool success = false;

		string url = this.url(host) + "/status";
		string json = string.Empty;

		DBG.m(url);

		WWW www = null;
		
		www = new WWW (url); // Throws exception if callee fails to catch it

		yield return www;    // Wait for body in coroutine
		
		try
		{
			if (string.IsNullOrEmpty (www.error) == false)
			{
				throw new Exception ("www.error " + www.error);
			}

			json = www.text;

			DBG.v (json);

			success = true;
		}
		catch (Exception x)
		{
			DBG.m (x);
		}
		finally
		{
			if (www != null)
			{
				www.Dispose();
			}
		}

        this.callback(callback, json, success);
	}

	void _units(Service.Callback callback, bool withselection)
	{
		this.StartCoroutine (coUnits (callback, withselection));
	}

	IEnumerator coUnits(Service.Callback callback, bool withselection)
	{
    	bool success = false;

		int selectionfrom = 0;
		if (withselection == true && UnitsManager.instance.totalunits > selectioncount)
		{
			selectionfrom = UnityEngine.Random.Range (0, 5000) % (UnitsManager.instance.totalunits - selectioncount + 1);
			// [selection-from][selection-count] within [0][totalunits)
		}
		string selection = withselection == true ? 
					"&" + 
					"selection" + 
					"=" + 
					selectionfrom +
					"," +
					selectioncount
					:
					string.Empty;

    	string url = this.url(host) + 
                "/storage/v1/items" + 
                "?" +
				"owner" + "=" + owner + "&" +
                "type" + "=" + "unit" + 
                selection	// Selection [from-index,#to-select]
                ;

		string json = string.Empty;

		DBG.m(url);

		WWW www = null;
		
		www = new WWW (url); // Throws exception if callee fails to catch it

		yield return www;    // Wait for body in coroutine
		
		try
		{
			if (string.IsNullOrEmpty (www.error) == false)
			{
				throw new Exception ("www.error " + www.error);
			}
			
			json = www.text;
			DBG.v (json);
			success = true;
		}
		catch (Exception x)
		{
			DBG.m (x);
		}
		finally
		{
			if (www != null)
			{
				www.Dispose();
			}
		}
	    this.callback(callback, json, success);
	}

	void _mines(Service.Callback callback, bool withselection)
	{
		this.StartCoroutine (coMines (callback,  withselection));
	}

	IEnumerator coMines(Service.Callback callback, bool withselection)
	{
    	bool success = false;
		
		int selectionfrom = 0;
		if (withselection == true && MinesManager.instance.totalmines > selectioncount)
		{
			selectionfrom = UnityEngine.Random.Range (0, 5000) % (MinesManager.instance.totalmines - selectioncount + 1);
			// [selection-from][selection-count] within [0][totalmines)
		}
		string selection = withselection == true ? 
					"&" +
					"selection" + 
					"=" + 
					selectionfrom +
					"," +
					selectioncount
					:
					string.Empty;
		
    	string url = this.url(host) + 
			    	"/storage/v1/items" + 
			    	"?" +
			    	"owner" + "=" + owner + "&" + 
			    	"type" + "=" + "mine" + 
			    	selection	// Selection [from-index,#to-select]
			        ;
		
		string json = string.Empty;
		
		DBG.m(url);
		
		WWW www = null;
		
		www = new WWW (url); // Throws exception if callee fails to catch it
		
		yield return www;    // Wait for body in coroutine
		
		try
		{
			if (string.IsNullOrEmpty (www.error) == false)
			{
				throw new Exception ("www.error " + www.error);
			}
			
			json = www.text;
			DBG.v (json);
			success = true;
		}
		catch (Exception x)
		{
			DBG.m (x);
		}
		finally
		{
			if (www != null)
			{
				www.Dispose();
			}
		}
	    this.callback(callback, json, success);
	}

	string _service (bool offline)
	{
		string service = host;
		if (offline == true)
		{
			#if UNITY_EDITOR
				service = Server.instance.url();
			#endif
		}
		
		return "http://" + service;
	}

	string _storageurl(string objectid)
	{
		return this.url(host) + "/storage/v1/download" + "/" + bucket + "/" + objectid;
	}

}
}
