using UnityEngine;
using norletia.unity.x;

// Java interface for Amazon Ads.
// Requires a fully setup Unity Android project.
namespace norletia.unity.amazonads
{
    /// <summary>
    /// Full-screen counterpart of AmazonBanner; it takes no position and exposes only load and
    /// show.
    /// </summary>
    public class AmazonInterstitial {
        
        private readonly AndroidJavaObject ad;
        
        public AmazonInterstitial(string appkey, bool testing, IAmazonAdListener _listener) {
            // Argument order must match the Java constructor: app key, testing flag, listener.
            ad = new AndroidJavaObject(ClassNames.AmazonInterstitial, appkey, testing, new AmazonAdListener(_listener));
        }
        
        public void Load() {
            ad.Call("load");
        }
        
        public void Show() {
            ad.Call("show");
        }
    }
}
