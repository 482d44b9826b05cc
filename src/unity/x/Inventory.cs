/*
 * Loads an asset bundle by URL and version through Unity's cache, downloading it when needed, and
 * hands its main asset to a caller's callback. cache starts a coroutine that waits for the cache
 * system, logs whether that version is already cached and loads the bundle. It then reports
 * success or failure through _callback.
 */
using System.Collections;
using UnityEngine;

namespace norletia.unity.x {
public class Inventory : MonoBehaviour {

    public Inventory() {}

    public interface Callback {
        void onCompleted(Inventory inventory, Object o);
        void onFailed(Inventory inventory);
    }

    public void cache(Callback callback, string url, int version) { _cache(callback, url, version); }

    private void _cache(Callback callback, string url, int version) {
        StartCoroutine(coCache(callback, url, version));
    }

    private IEnumerator coCache(Callback callback, string url, int version) {
        bool success = false;
        Object o = null;

        while (!Caching.ready) {
            yield return null;
        }

        bool cached = Caching.IsVersionCached(string.Empty + url, version);
        if (cached) {
            DBG.m("\u2713 CACHED " + version + " " + url);
        } else {
            DBG.m("\u2717 CACHED " + version + " " + url);
        }

        DBG.v(url);

        AssetBundle bundle = null;
        string canonicalurl = Service.canonical(url);
        using (WWW www = WWW.LoadFromCacheOrDownload(canonicalurl, version)) {
            yield return www;
            try {
                if (!string.IsNullOrEmpty(www.error)) {
                    DBG.w("WARNING: FAILED TO LOAD " + url + " " + www.error);
                } else {
                    bundle = www.assetBundle;
                    o = bundle.mainAsset;
                    success = true;
                }
            } catch (System.Exception) {
                DBG.w("WARNING: XXX INVALID " + url);
            } finally {
                if (www != null) { www.Dispose(); }
                // On success the bundle is unloaded with false, which frees the bundle but keeps
                // its main asset alive for the callback. On failure, true also unloads anything
                // loaded from it.
                if (bundle != null) { bundle.Unload(!success); }
            }
        }
        _callback(callback, o, success);
    }

    private void _callback(Callback callback, Object o, bool success) {
        if (callback == null) { return; }

        try {
            // Callbacks reach only an active object, and any exception a callback throws is logged
            // rather than passed on.
            if (gameObject.activeSelf && gameObject.activeInHierarchy) {
                if (success) {
                    callback.onCompleted(this, o);
                } else {
                    callback.onFailed(this);
                }
            }
        } catch (UnityException x) { DBG.m(x); }
        catch (System.Exception x) { DBG.m(x); }
    }
}
}
