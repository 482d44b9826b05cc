/*
 * Callback that Level1Fetch implements to learn when a mine fetch has finished.
 */
using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.game {
    public interface FetchMinesHandler {
        void onFetched(FetchMines fetchmines);
    }

}
