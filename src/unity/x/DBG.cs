/*
 * Static logging gates: m logs only in debug mode and v needs both debug and verbose, while w and
 * the exception overloads always log.
 */
using UnityEngine;

namespace norletia.unity.x {
public class DBG {

    private DBG() {}

    public static bool debug = false;
    public static bool verbose = false;

    public static void m(object o) { if (debug) { Debug.Log(o); } }
    public static void v(object o) { if (debug && verbose) { Debug.Log(o); } }
    public static void w(object o) { Debug.Log(o); }

    public static void m(UnityException x) { Debug.Log(x); }
    public static void m(System.Exception x) { Debug.Log(x); }
}
}
