/*
 * Singleton that collects cached unit objects and later fires onAddUnit on the event bus for each
 * one. prepareLoadUnits clears the list and counter. Every completed or failed cache report
 * advances the counter, so isCacheFinished turns true once reports equal numunits. Unlike the
 * mines, every cached unit is sent, in arrival order.
 */
using System.Collections.Generic;
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.game {
	public class UnitsManager : MonoBehaviour {
		
		public static UnitsManager instance;
		
		public int totalunits = 0;
		public int numunits = 0;
		public int numcachedunits = 0;
		
		public bool cacheunits = false;
		
		private EventBus eventbus;
		
		private List<Object> unitlist = new List<Object>();
		
		void Awake() {
			
			Debug.Log("UnitsManager.Awake");
			
			// Keeps the first instance across scene loads and destroys later duplicates.
			if (instance == null) {
				DontDestroyOnLoad(gameObject);
				instance = this;
			}
			else if (instance != this) {
				Destroy(gameObject);
			}
		}
		
		void Start(){
			_Start();
		}
		
		public void prepareLoadUnits(){
			_onPrepareLoadUnits();
		}
		
		public void onCompletedCacheUnit(Object o){
			_onCompletedCacheUnit(o);
		}
		
		public void onFailedCacheUnit(){
			_onFailedCacheUnit();
		}
		
		public void addUnits(){
			_addUnits();
		}
		
		public bool isCacheFinished(){
			return (numunits == numcachedunits);
		}
		
		// impl
		private void _Start(){
			_onPrepareLoadUnits();
		}
		
		private void _onPrepareLoadUnits(){
			unitlist.Clear();
			numcachedunits = 0;
		}
		
		private void _onCompletedCacheUnit(Object o){
			unitlist.Add(o);
			numcachedunits++;
		}
		
		private void _onFailedCacheUnit(){
			numcachedunits++;
		}
		
		private void _addUnits(){
			
			// The bus is looked up once, on first use.
			if (eventbus==null){
				eventbus = (EventBus)FindObjectOfType(typeof(EventBus));
			}
			
			foreach (Object o in unitlist){
				eventbus.fire("onAddUnit",o);	
			}
		}
	}
}
