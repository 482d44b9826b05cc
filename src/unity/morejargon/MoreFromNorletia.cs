/*
 * Drives a screen that lists other games from the studio. On start it checks for an Amazon store
 * build. A coroutine then fetches the game list, parses it, and starts one icon download per game
 * into the matching sprite slot; if no list is parsed, a go-online notice is shown. Game buttons
 * open the chosen game's store page, and Escape returns to the Home scene.
 */
using System.Collections;
using System.Collections.Generic;
using norletia.unity.game;
using UnityEngine;
using norletia.unity.leaderboard;

namespace norletia.unity.morejargon {
	/// <summary>
	/// One game entry read from JSON: icon address, name, three store links, bundle id and website.
	/// </summary>
	public class NorletiaGame {
		public string iconurl;
		public string gamename;
		
		public string appstore;
		public string amazonmarket;
		public string googleplay;
		
		public string bundleid;
		public string website;
		
		public NorletiaGame(){
		}
		
		public static NorletiaGame parse(JSONObject jsonobject){

			NorletiaGame o = new NorletiaGame();
			
			// A UnityException midway is logged, and the fields read before it are kept.
			try {
				o.iconurl = jsonobject.GetField("iconurl").str;
				o.gamename = jsonobject.GetField("gamename").str;
				
				o.appstore = jsonobject.GetField("appstore").str;
				o.amazonmarket = jsonobject.GetField("amazonmarket").str;
				o.googleplay = jsonobject.GetField("googleplay").str;
				
				o.bundleid = jsonobject.GetField("bundleid").str;
				o.website = jsonobject.GetField("website").str;
				
			} catch (UnityException x) {
				Debug.Log (x);
			}
			
			return o;
		}
	}
	
	public class MoreFromNorletia : MonoBehaviour {
		
		/// <summary>
		/// Static, so the store choice made in Start is shared by every instance and lasts across
		/// scene loads; 1 means Amazon, 0 the Google Play store.
		/// </summary>
		static int useamazon = 0;
		
		public void onGoHome(){
			Application.LoadLevel("Home");
		}
		
		public void onMoreBack(){
			Application.LoadLevel("Home");
		}
		
		public void onMoreRateThis(){
			_MoreRateThis();
		}
		
		public void MoreNorletia(){
			Application.OpenURL("http://www.gamestudio.example");
		}
		
		public SpriteRenderer[] gameSprites;
		public GameObject goonline;
		
		public void onNorletiaGame1(){
			_NorletiaGame1();
		}

		public void onNorletiaGame2(){
			_NorletiaGame2();
		}
		
		public void onNorletiaGame3(){
			_NorletiaGame3();
		}
		
		void Awake(){
			_Awake();
		}
		
		void Start(){
			_Start();
		}
		
		void Update(){
			_Update();
		}
		
		// impl
		private void _Awake(){
			this.xservice = (XService)FindObjectOfType(typeof(XService));
		}
		
		private void _Start(){
				
			AndroidJavaObject unitydetect = new AndroidJavaObject("com.norletia.unity.appstoredetect.AmazonStoreDetect");
			if (unitydetect != null) {
				bool isStore = unitydetect.CallStatic<bool>("isAmazonStore");
				bool hasClasses = unitydetect.CallStatic<bool>("hasAmazonClasses");
				
				// Either signal is enough to treat the build as an Amazon one.
				bool isAmazon = isStore || hasClasses;
				useamazon = isAmazon ? 1 : 0;
			}
			
			goonline.SetActive(false);
			
			StartCoroutine(coNorletiaGames());
		}
		
		private void _Update(){
			
			// On Android the back button arrives as Escape, so this also handles the hardware back
			// key.
			if (Input.GetKey(KeyCode.Escape)){
				onMoreBack();
			}
		}
		
		private XService xservice;		
		private IEnumerator coNorletiaGames(){
			
			// Slots stay hidden until their icon downloads, so games that fail to load leave no
			// empty frame.
			foreach (SpriteRenderer sr in gameSprites){
				sr.gameObject.SetActive(false);
			}
			
			// The request carries the slot count, gameSprites.Length, in its selection parameter.
			// The base address comes from the XService found in Awake, so Awake must run first.
			string url = xservice.service(false)+"/games/v1/games?selection=0,"+gameSprites.Length;
			
			WWW www = new WWW(url);
			yield return www;
			
			if (string.IsNullOrEmpty(www.error)) {
				
				try {
					string json = www.text;
					var jsonobject = new JSONObject(json, -2, false, false);
					
					games = MoreNorletiaGames.parse(jsonobject);
				} catch (System.Exception x){
					Debug.Log(x);
				}
			}
			
			// games stays null when the request failed or parsing threw, which is the case that
			// shows the go-online notice.
			if (games!=null){				
				for (int i = 0; i<games.games.Length; i++){
					StartCoroutine(fetchGameImage (games.games[i].iconurl, i));
				}
				
			} else {
				goonline.SetActive(true);
			}
			
		}
		
		private IEnumerator fetchGameImage(string iconurl, int index){
			
			// Guards against more parsed games than slots, which would otherwise index past
			// gameSprites.
			if (index >= gameSprites.Length){
				yield break;
			}
			
			WWW www = new WWW (iconurl);
			yield return www;
			
			// A failed download leaves the slot hidden.
			if (!string.IsNullOrEmpty(www.error)){
				yield break;
			}
			
			Texture2D tex = www.texture;
			SpriteRenderer sr = gameSprites[index];
			
			sr.gameObject.SetActive(true);
			
			Sprite sprite = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),new Vector2(0.5f,0.5f));
			sr.sprite = sprite;
		}
		
		private MoreNorletiaGames games;
		
		private void _MoreRateThis(){
			string url = "http://www.gamestudio.example/website/dropkick/";
			
			if (useamazon == 1){
				url = "amzn://apps/android?p=" + MoreNorletiaGames.BUNDLE;
			} else {
				url = "market://details?id=" + MoreNorletiaGames.BUNDLE;
			}
			
			Application.OpenURL(url);
		}
		
		private void _NorletiaGame1(){
			
			// Each slot button checks that there are enough parsed games before indexing. Slot n
			// opens games[n-1], so with two games the third button does nothing.
			if (games==null || games.games.Length < 1){
				return;
			}
			NorletiaGame game = games.games[0];
			
			invokeGame(game);
		}
		
		private void _NorletiaGame2(){
			
			if (games==null || games.games.Length < 2){
				return;
			}
			NorletiaGame game = games.games[1];
			
			invokeGame(game);
		}
		
		private void _NorletiaGame3(){
			
			if (games==null || games.games.Length < 3){
				return;
			}
			NorletiaGame game = games.games[2];
			
			invokeGame(game);
		}
		
		private void invokeGame(NorletiaGame game){
			
			if (game==null){
				return;
			}
			
			string url = game.website;
			
			// Picks the store link that matches the store detected at start.
			if (useamazon == 1){
				url = game.amazonmarket;
			} else {
				url = game.googleplay;
			}

			Application.OpenURL(url);
		}
	}
}
