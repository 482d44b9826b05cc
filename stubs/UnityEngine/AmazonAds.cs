// Stand-in for the Java side of the Amazon ads plug-in, which the game reaches through the Android
// bridge (AndroidJavaObject). There is no Amazon ad network here: the banner prints where it would
// be created, shown or hidden, and each load answers onAdLoadFailed through its listener proxy.
using UnityEngine;

namespace com.norletia.unity.amazonads {
    class AmazonBanner {
        readonly AndroidJavaProxy listener;

        public AmazonBanner(string appkey, bool testing, int position, AndroidJavaProxy listener) {
            this.listener = listener;
        }

        public void create() { Debug.Log("<AMAZON> banner created"); }
        public void show() { Debug.Log("<AMAZON> show"); }
        public void hide() { Debug.Log("<AMAZON> hide"); }

        public void load() {
            Debug.Log("<AMAZON> load failed: no ad network");
            listener.Invoke("onAdLoadFailed", new object[] { "No fill: no ad network" });
        }
    }
}
