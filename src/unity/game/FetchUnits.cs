/*
 * Fetches the unit list from the service, records its counts in UnitsManager, and asks the
 * Inventory to cache each unit's stored object. go starts an XService units request with this
 * object as the callback. On completion the JSON is parsed, each unit gets a storage url, and a
 * cache request is queued for it. The handler is told once the requests are queued, and per-unit
 * results then reach UnitsManager through the Inventory overloads. Any failure resets both the
 * unit and mine cache flags and counts, and hands the handler null.
 */
using System;

using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.game {

    public class FetchUnits : Inventory.Callback, Service.Callback {
        
        private FetchUnitsHandler fetchunitshandler;
        private Inventory inventory;

        public FetchUnits(FetchUnitsHandler fetchunitshandler, Inventory inventory, EventBus eventbus) {
            this.fetchunitshandler = fetchunitshandler;
            this.inventory = inventory;
        }

        public void go(XService xservice, bool withselection) {
            _go(xservice,withselection);
        }

        public void onCompleted(Service service, string json) {
            _onCompleted(service, json);
        }
        
        public void onFailed(Service service) {
            _onFailed(service);
        }

        public void onCompleted(Inventory inventory, UnityEngine.Object o) {
            _onCompleted(inventory, o);
        }

        public void onFailed(Inventory inventory) {
            _onFailed(inventory);
        }

        private void _go(XService xservice, bool withselection) {
            xservice.units(this, withselection);
        }

        private void _onCompleted(Service service, string json) {
            try {
                var jobj = new JSONObject(json);
                var result = Result.fromJSON(jobj);
                // A nonzero error code is raised as an exception so the catch below sends it down
                // the same failure path as malformed JSON.
                if (result.errorcode != 0) {
                    throw new Exception(result.errorcode + " " + result.errormessage);
                }
                var jitems = jobj.GetField("items");
                var units = Units.fromJSON(jitems);
                DBG.m(units);
                UnitsManager.instance.totalunits = units.totalunits;
                // totalunits comes from the response while numunits is the number of units
                // actually returned, so the two can differ.
                UnitsManager.instance.numunits = units.units.Length;
                // The cast expects the completing service to be an XService; any other type throws
                // and is handled as a failure.
                XService xservice = (XService) service;
                foreach(Unit unit in units.units) {
                    unit.url = xservice.storageurl(unit.objectid);
                    inventory.cache(this, unit.url, unit.version); 
                }
                fetchunitshandler.onFetched(this);
            } 
            catch (Exception ex) {
                DBG.m(ex);
                _onFailed(service);
            }            
        }

        private void _onFailed(Service service) {
            // Mine caching is cleared too, so Level1Play, with both flags false, waits on neither
            // cache.
            UnitsManager.instance.cacheunits = false;
            MinesManager.instance.cachemines = false;
            UnitsManager.instance.totalunits = 0;
            UnitsManager.instance.numunits = 0;
            MinesManager.instance.totalmines = 0;
            MinesManager.instance.nummines = 0;
            fetchunitshandler.onFetched(null);
        }

        private void _onCompleted(Inventory inventory, UnityEngine.Object o) {
            try {
                // An exception while storing one unit is logged and not passed back to the
                // Inventory.
                UnitsManager.instance.onCompletedCacheUnit(o); 
            }
            catch (Exception ex) {
                DBG.m(ex);
            }
        }

        private void _onFailed(Inventory inventory) {
            UnitsManager.instance.onFailedCacheUnit();
            DBG.w("WARNING: INVENTORY FAILED");            
        }

    }
}   
