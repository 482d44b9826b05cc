/*
 * Shows a welcome dialog once, on the first launch where the service becomes available. willShow
 * lets the achievement view hold back while the welcome is pending or open.
 */
using UnityEngine;

namespace norletia.unity.sessionm {
	public class SessionMWelcomeView : Dialog {

		private bool firstplay;
		
		public bool willShow(){
			return _willShow();
		}
		
		public void onSessionMPortal(){
			DialogClose();
		}
		
		void Start () {
			_Start();
		}
		
		void Update () {
			_Update();
		}
		
		// impl
		private void _Start(){
			string stored = PlayerPrefs.GetString("firstPlay");
			// An empty or missing key marks the first launch; writing "False" makes later launches
			// skip this.
			if (stored==null || stored.Length==0){
				PlayerPrefs.SetString("firstPlay",false.ToString());
				this.firstplay = true;
			}
		}
		
		private void _Update(){
			if (firstplay && !DUI.activeSelf && SessionMManager.instance.available()){
				firstplay = false;
				DialogOpen();
			}
		}

		private bool _willShow(){
			return firstplay || DUI.activeSelf;
		}
	}
}
