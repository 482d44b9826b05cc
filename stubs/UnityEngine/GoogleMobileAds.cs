// Stand-in for the AdMob plug-in (GoogleMobileAds.Api). There is no ad network here: a banner
// prints where it would show or hide, and every load fails with AdFailedToLoad.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api {
    public class AdSize {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs {
        public string Message { get; set; }
    }

    public class AdRequest {
        public const string TestDeviceSimulator = "SIMULATOR";

        readonly List<string> testdevices;
        readonly Dictionary<string, string> extras;

        AdRequest(List<string> testdevices, Dictionary<string, string> extras) {
            this.testdevices = testdevices;
            this.extras = extras;
        }

        public class Builder {
            readonly List<string> testdevices = new List<string>();
            readonly Dictionary<string, string> extras = new Dictionary<string, string>();
            public Builder AddTestDevice(string deviceId) { testdevices.Add(deviceId); return this; }
            /// <summary>
            /// The argument is ignored in this stub; the plugin's builder keeps it and sends it
            /// with the request as the child-directed tag.
            /// </summary>
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) { return this; }
            public Builder AddExtra(string key, string value) { extras[key] = value; return this; }
            public AdRequest Build() { return new AdRequest(testdevices, extras); }
        }
    }

    public class BannerView {
        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdClosed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
            Debug.Log("<ADMOB> banner " + adUnitId + " at " + position);
        }

        /// <summary>
        /// The failure is raised inside LoadAd, before it returns; the plugin reports a load's
        /// result later, once the request ends.
        /// </summary>
        public void LoadAd(AdRequest request) {
            Debug.Log("<ADMOB> load failed: no ad network");
            if (AdFailedToLoad != null) { AdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill: no ad network" }); }
        }

        public void Show() { Debug.Log("<ADMOB> show"); }
        public void Hide() { Debug.Log("<ADMOB> hide"); }
    }
}
