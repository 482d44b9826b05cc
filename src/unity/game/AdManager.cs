/*
 * Runs one top banner that tries Amazon first and falls back to AdMob. Loading hides AdMob and
 * loads Amazon. When Amazon fails, the time is recorded, Amazon is hidden and AdMob is loaded. The
 * tick method, which is called from outside, retries Amazon after 60 seconds, or after 15 if AdMob
 * also failed. closeAd hides both banners and makes later load callbacks do nothing until the next
 * load. Only the first instance survives, and it persists across scenes.
 */
using UnityEngine;
using norletia.unity.amazonads;

using GoogleMobileAds.Api;
using System;

namespace norletia.unity.game
{
	public class AdManager : MonoBehaviour, IAmazonAdListener {

		private AmazonBanner amazonbanner;
		private BannerView admobbanner;

		/// <summary>
		/// While debug is false, every log line it guards is skipped; TESTING is passed as the
		/// Amazon banner's test flag.
		/// </summary>
		private static readonly bool TESTING = false;
		private static readonly bool debug = false;

		/// <summary>
		/// amazonfail arms the retry in _tick; admobfail shortens the retry wait.
		/// </summary>
		private bool amazonfail;
		private bool admobfail;

		/// <summary>
		/// closeAd sets this and each Amazon load clears it; while it is set, the load callbacks
		/// neither show a banner nor record a failure.
		/// </summary>
		private bool hidden;
		
		private float timeoffail = 0;

		private AdManager() : base() {	}		
		public static AdManager instance = null;

		private void Awake ()
		{
			Debug.Log ("AdManager.Awake");
			// A later AdManager, such as one in a reloaded scene, destroys its own GameObject so
			// that instance keeps the first one.
			if (instance == null) {
				DontDestroyOnLoad (this.gameObject);
				instance = this;
			} else if (instance != this) {
				Destroy (this.gameObject);	
			}
		}
		

/*-------------------------------------------------------------------------*/
//   u n i y
		private void Start() {
			_Start();	
		}
		
		
/*-------------------------------------------------------------------------*/
//   p u b l i c	
		public void tick() {
			_tick();
		}	
		
		public void loadAd() {
			loadAmazonAd();
		}
		
		public void closeAd() {
			_closeAds();
		}
		

/*-------------------------------------------------------------------------*/
//   I A m a z o n A d L i s t e n e r	
		public void AdLoaded(string dummy="") {
			_AmazonAdLoaded();
		}
		
		public void AdLoadFailed(string error) {
			_AmazonAdLoadFailed(error);
		}
		
		public void AdClosed(string dummy="") {
			_AmazonAdClosed();
		}
		
		public void AdExpanded(string dummy="") {
		}
		
		public void AdCollapsed(string dummy="") {
		}
		

/*-------------------------------------------------------------------------*/
//   admob listeners		
		public void Loaded(object sender, EventArgs args) {
			_AdmobLoaded(sender, args);
		}
		
		public void Failed(object sender, AdFailedToLoadEventArgs args) {
			_AdmobFailed(sender, args);
		}
		
		public void Closed(object sender, EventArgs args) {
			_AdmobClosed(sender, args);
		}
		

/*-------------------------------------------------------------------------*/
//   p r i v a t e	
		private void _Start() {
			
			string admobID = "unused";
			string amazonID = "unused";
			admobID = "YOUR_ADMOB_AD_UNIT_ID";
			amazonID = "YOUR_AMAZON_APP_KEY";

			AmazonBanner.delegateGameObj = this.gameObject.name;
			// Each banner is built in its own try so that one failing leaves the other usable; a
			// failed banner stays null, and the null checks skip every later call on it.
			try {
				amazonbanner = new AmazonBanner(amazonID, TESTING, AmazonBanner.BANNER_TOP, this);
			} catch(Exception ex) {
				norletia.unity.x.DBG.m(ex);	
			}
			
			try {
				admobbanner = new BannerView(admobID, AdSize.SmartBanner, AdPosition.Top);
			} catch(Exception e) {
				norletia.unity.x.DBG.m(e);
			}

			if(amazonbanner != null) amazonbanner.Create();
			if(admobbanner != null) {
				admobbanner.AdLoaded += new System.EventHandler<System.EventArgs>(Loaded);
				admobbanner.AdFailedToLoad += new System.EventHandler<AdFailedToLoadEventArgs>(Failed);
				admobbanner.AdClosed += new System.EventHandler<System.EventArgs>(Closed);
			}
	    }

		private void _tick() {
			if(amazonfail) {
				// Example: Amazon fails at t=100 and AdMob has also failed, so tick at t=116 sees
				// 16 > 15 and reloads Amazon. Had AdMob loaded, the wait would be 60 seconds.
				float dt = admobfail? 15.0f: 60.0f;
				if((Time.time - timeoffail) > dt) {
					loadAmazonAd();	
				}
			}
		}


/*-------------------------------------------------------------------------*/
//   a m a z o n		
		private void loadAmazonAd() {
			// Clearing amazonfail stops tick from retrying until a new failure; hiding AdMob
			// leaves only Amazon on screen if it loads.
			hidden = false;
			amazonfail = false;
			if(admobbanner != null) admobbanner.Hide();
			if(debug) Debug.Log("Amazon loading...");		
			if(amazonbanner != null) amazonbanner.Load();
		}

		private void _AmazonAdLoaded() {
			if(debug) Debug.Log("Amazon Loaded");
			if(hidden) return;
			if(amazonbanner != null) amazonbanner.Show();
		}
		
		private void _AmazonAdLoadFailed(string error) {
			if(debug) Debug.Log("Amazon Failed: " + error);
			if(hidden) return;
			timeoffail = Time.time;
			amazonfail = true;
			loadAdMob();
		}	
		
		private void _AmazonAdClosed() {
			if(debug) Debug.Log("Amazon Closed");	
		}				
		
	
/*-------------------------------------------------------------------------*/
//   a d m o b		
		private void _AdmobLoaded(object sender, EventArgs args) {
			if(debug) Debug.Log("AdMob Loaded");
			if(hidden) return;
			admobfail = false;
			if(admobbanner != null) admobbanner.Show();
		}
		
		private void _AdmobFailed(object sender, AdFailedToLoadEventArgs args) {
			if(debug) Debug.Log("AdMob Failed");
			if(hidden) return;
			admobfail = true;
		}	
		
		private void _AdmobClosed(object sender, EventArgs args) {
			if(debug) Debug.Log("AdMob Closed");	
		}	
		
		private void loadAdMob() {
			// Reset so that an old failure doesn't shorten the retry wait while this request is
			// pending.
			admobfail = false;
			if(amazonbanner != null) amazonbanner.Hide();
			if(admobbanner != null) admobbanner.LoadAd(Request());
		}
		
		private AdRequest Request(){
		    return
		        new GoogleMobileAds.Api.AdRequest.Builder()
		        	.AddTestDevice(AdRequest.TestDeviceSimulator)
		        	.AddTestDevice("YOUR_TEST_DEVICE_ID_1")
		        	.AddTestDevice("YOUR_TEST_DEVICE_ID_2")
		        	.AddTestDevice("YOUR_TEST_DEVICE_ID_3")
		        	.TagForChildDirectedTreatment(false)
		        	.AddExtra("color_bg", "9B30FF")
		        	.Build();
		}
		
		private void _closeAds() {
			if(amazonbanner != null) amazonbanner.Hide();
			if(admobbanner != null) admobbanner.Hide();	
			// Clearing amazonfail also stops tick's retries until the next load.
			amazonfail = false;
			hidden = true;
		}	
	}
}
