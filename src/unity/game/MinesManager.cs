/*
 * Singleton that gathers mine objects as caching reports come in, then hands a level-sized batch
 * to the event bus. prepareLoadMines resets the gathered list and counter. Each completed or
 * failed cache report bumps the counter, so isCacheFinished turns true once reports match
 * nummines. addMines mixes the cached objects with the default list and fires onAddMine for each
 * chosen one.
 */
using System.Collections.Generic;
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.game {
	public class MinesManager : MonoBehaviour {
		
		public static MinesManager instance;

		public int totalmines = 0;
		public int nummines = 0;
		public int numcachedmines = 0;
		public bool cachemines = false;
		
		private EventBus eventbus;
		
		public List<Object> defaultmineablelist = new List<Object>();
		private List<Object> minelist = new List<Object>();
		
		private int numminesinlevel = 4;
		
		void Awake() {
			
			Debug.Log("MinesManager.Awake");
			
			// The first instance survives scene loads; any later copy destroys its own GameObject,
			// so one manager keeps the cached list.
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
		
		public void prepareLoadMines(){
			_onPrepareLoadMines();
		}
		
		public void onCompletedCacheMine(Object o){
			_onCompletedCacheMine(o);
		}
		
		public void onFailedCacheMine(){
			_onFailedCacheMine();
		}
		
		public void addMines(){
			_addMines();
		}
		
		public bool isCacheFinished(){
			return (nummines == numcachedmines);
		}
		
		// impl
		private void _Start(){
			_onPrepareLoadMines();
		}
		
		private void _onPrepareLoadMines(){
			minelist.Clear();
			numcachedmines = 0;
		}
		
		private void _onCompletedCacheMine(Object o){
			minelist.Add(o);
			numcachedmines++;
		}
		
		/// <summary>
		/// Failures count too, so one failed download still lets isCacheFinished reach nummines.
		/// </summary>
		private void _onFailedCacheMine(){
			numcachedmines++;
		}
		
		private void _addMines(){

			switch (Model.instance.level){
			case Model.Level.MEDIUM : numminesinlevel = 6; break;
			case Model.Level.HARD : 	numminesinlevel = 7; break;
			default: numminesinlevel = 4; break;
			}

			if (eventbus==null){
				eventbus = (EventBus)FindObjectOfType(typeof(EventBus));
			}
			
			List<Object> mlist = new List<Object>();
			mlist.AddRange(minelist);
			mlist.AddRange(defaultmineablelist);
			
			mlist.shuffle();
			
			// Capped by what is available: on HARD with 3 cached and 2 default mines, count is 5,
			// not 7.
			int count = numminesinlevel;
			if (mlist.Count<numminesinlevel){
				count = mlist.Count;
			}
			
			for (int i=0; i<count; i++){
				Object o = mlist[i];
				eventbus.fire("onAddMine",o);
			}
		}
	}
}
