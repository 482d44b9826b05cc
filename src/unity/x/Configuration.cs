/*
 * Keeps one configuration object alive across scene loads and copies its debug and verbose
 * switches into DBG's static logging flags.
 */
using UnityEngine;

namespace norletia.unity.x {
public class Configuration : MonoBehaviour {

    public bool debug;
    public bool verbose;

    public enum ServerType { LIVE, STAGE, OFFLINE }
    public ServerType server = ServerType.STAGE;

    private static Configuration instance;

    public Configuration() {}

    private void Awake() { _Awake(); }
    private void OnApplicationQuit() { DBG.w("<GOODBYE>"); }

    private void _Awake() {
        // Only the first copy sets the switches; a duplicate is destroyed.
        if (instance == null) {
            DBG.debug = debug;
            DBG.verbose = verbose;
            DBG.w("<NORLETIA UNITY X V1.003>");
            DBG.w("<CONFIGURATION>");
            instance = this;

            if (transform.parent != null) {
                throw new UnityException("ILLEGAL: CONFIGURATION MUST NOT BE A CHILD");
            }
            if (verbose) {
                X.info();
            }

            // DontDestroyOnLoad acts only on root objects, which is why a parented copy is
            // rejected above.
            DontDestroyOnLoad(transform.gameObject);
            DontDestroyOnLoad(transform);
            DontDestroyOnLoad(this);
        } else {
            // A duplicate, such as one from a reloaded scene, is removed after 0.1 seconds, so the
            // first copy's settings stay in place.
            DestroyObject(transform.gameObject, 0.1f);
        }
    }
}
}
