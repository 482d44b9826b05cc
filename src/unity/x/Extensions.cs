using System.Collections.Generic;
using UnityEngine;

namespace norletia.unity.x {
public static class Extensions {
    /// <summary>
    /// Each slot swaps with a random index at or after it, so every order is equally likely.
    /// </summary>
    public static void shuffle<T>(this IList<T> items) {
        if (items == null) { return; }
        for (int last = items.Count - 1, p = 0; p <= last; p++) {
            // With Random.Range on ints, the upper bound is exclusive, so q runs from p to last.
            int q = Random.Range(p, last + 1);
            T tmp = items[p];
            items[p] = items[q];
            items[q] = tmp;
        }
    }

    public static void shuffle<T>(this T[] items) {
        if (items == null) { return; }
        for (int last = items.Length - 1, p = 0; p <= last; p++) {
            int q = Random.Range(p, last + 1);
            T tmp = items[p];
            items[p] = items[q];
            items[q] = tmp;
        }
    }
}
}
