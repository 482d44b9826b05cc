/*
 * Callback for FetchUnits; it receives the fetcher on success and null on failure.
 */
using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.game {
    public interface FetchUnitsHandler {
        void onFetched(FetchUnits fetchunits);
    }

}
