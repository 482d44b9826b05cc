/*
 * Requests the mine list from a service, records the mine counts, and asks the inventory to cache
 * each mine's stored object. Control starts in go, returns through the service callbacks, then
 * fans out into one inventory request per mine, whose results go to MinesManager. The handler's
 * onFetched gets this object once every cache request has been issued. It gets null after a parse,
 * error-code or service failure, which also zeroes both the unit and mine counters.
 */
using UnityEngine;

namespace norletia.unity.game {

    public class FetchMines : norletia.unity.x.Inventory.Callback, norletia.unity.x.Service.Callback {
		private FetchMinesHandler fetchmineshandler;
		private norletia.unity.x.Inventory inventory;

		public FetchMines(FetchMinesHandler fetchmineshandler, norletia.unity.x.Inventory inventory, norletia.unity.x.EventBus eventbus) {
			this.fetchmineshandler = fetchmineshandler;
			this.inventory = inventory;
		}

		public void go(XService xservice, bool withselection) {
			_go(xservice, withselection);
		}

		// Service.Callback

		public void onCompleted(norletia.unity.x.Service service, string json) {
      _onCompleted(service, json);
		}

		public void onFailed(norletia.unity.x.Service service) {
			_onFailed(service);
		}

		// Inventory.Callback

		public void onCompleted(norletia.unity.x.Inventory inventory, Object o) {
			_onCompleted(inventory, o);
		}

		public void onFailed(norletia.unity.x.Inventory inventory) {
			_onFailed(inventory);
		}

		private void _go(XService xservice, bool withselection) {
			xservice.mines(this, withselection);
		}

		private void _onCompleted(norletia.unity.x.Service service, string json) {
			try {
				// A nonzero errorcode becomes an exception: code 3 with message "bad" logs "3 bad"
				// and takes the failure path.
				JSONObject hashtableJSON = new JSONObject(json, -2, false, false);
				Result result = Result.fromJSON(hashtableJSON);
				if (result.errorcode != 0)
					throw new System.Exception(result.errorcode+" "+result.errormessage);

				JSONObject items = hashtableJSON.GetField("items");
				Mines mines = Mines.fromJSON(items);
				norletia.unity.x.DBG.m(mines);

				MinesManager.instance.totalmines = mines.totalmines;
				MinesManager.instance.nummines = mines.mines.Length;

				XService xs = (XService)service;
				foreach(Mine mine in mines.mines) {
					// Each url is built by the service from the mine's objectid, then passed with
					// its version to the inventory, which answers through the Inventory callbacks.
					mine.url = xs.storageurl(mine.objectid);
					inventory.cache(this, mine.url, mine.version);
				}
				fetchmineshandler.onFetched(this);
			} catch(System.Exception e) {
				norletia.unity.x.DBG.m(e);
				_onFailed(service);
			}
		}

		private void _onFailed(norletia.unity.x.Service service) {
			// The cache flags and counters for both units and mines are cleared before the handler
			// is given null.
			UnitsManager.instance.cacheunits = false;
            MinesManager.instance.cachemines = false;
			UnitsManager.instance.totalunits = 0;
            UnitsManager.instance.numunits = 0;
			MinesManager.instance.totalmines = 0;
            MinesManager.instance.nummines = 0;
			fetchmineshandler.onFetched(null);
		}

		private void _onCompleted(norletia.unity.x.Inventory inventory, Object o) {
			try {
				MinesManager.instance.onCompletedCacheMine(o);
			} catch(System.Exception e) {
				norletia.unity.x.DBG.m(e);
			}
		}

		private void _onFailed(norletia.unity.x.Inventory inventory) {
			MinesManager.instance.onFailedCacheMine();
			norletia.unity.x.DBG.w("WARNING: INVENTORY FAILED");
		}
	}
}
