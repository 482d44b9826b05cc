/*
 * Bridges Android ad callbacks to a managed IAmazonAdListener: the proxy implements the Java
 * interface named by ClassNames and forwards each callback, passing an empty string when Java
 * supplies no argument.
 */
using norletia.unity;
using UnityEngine;

namespace norletia.unity.amazonads
{
    class AmazonAdListener : AndroidJavaProxy
    {
        readonly private IAmazonAdListener listener;

        internal AmazonAdListener(IAmazonAdListener _listener) :
            base(ClassNames.AmazonAdListener)
        {
            listener = _listener;
        }

        void onAdLoaded()
        {
            // Each callback, like this one, is dropped when the proxy was built with a null
            // listener.
            if (listener != null) listener.AdLoaded("");
        }

        void onAdLoadFailed(string error)
        {
            if (listener != null) listener.AdLoadFailed(error);
        }

        void onAdClosed()
        {
            if (listener != null) listener.AdClosed("");
        }

        void onAdExpanded()
        {
            if (listener != null) listener.AdExpanded("");
        }

        void onAdCollapsed()
        {
            if (listener != null) listener.AdCollapsed("");
        }
    }  
}
