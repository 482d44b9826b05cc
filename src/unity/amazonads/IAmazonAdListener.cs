/*
 * Callbacks an ad implementation raises as an ad loads, fails to load, closes, expands or
 * collapses.
 */
using UnityEngine;

namespace norletia.unity.amazonads {
    public interface IAmazonAdListener {
		void AdLoaded(string dummy = "");
		void AdLoadFailed(string error);
		void AdClosed(string dummy = "");
		void AdExpanded(string dummy = "");
		void AdCollapsed(string dummy = "");
    }

}
