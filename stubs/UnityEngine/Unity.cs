// Stand-in for the Unity 4 engine API (namespace UnityEngine) that the game's scripts call.
// Unity does not run here. This file holds plain versions of the objects, components, messages,
// coroutines and math that the scripts use, and class Engine, the host's side: it registers the
// scenes and prefabs that the scene files would hold, feeds input and contacts and runs the frame
// loop on a simulated clock. There is no rendering and no physics simulation: rigidbodies keep
// their fields, raycasts test the colliders' shapes, and contacts come from the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {

public class Object {
    static int nextid;
    readonly int id = ++nextid;
    internal bool destroyed;
    string objectname = string.Empty;

    public virtual string name { get { return objectname; } set { objectname = value; } }

    public int GetInstanceID() { return id; }

    public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    public override bool Equals(object o) { return ReferenceEquals(this, o); }
    public override int GetHashCode() { return id; }

    // A destroyed object compares equal to null, as in Unity.
    public static bool operator ==(Object a, Object b) {
        bool anull = ReferenceEquals(a, null) || a.destroyed;
        bool bnull = ReferenceEquals(b, null) || b.destroyed;
        if (anull || bnull) { return anull && bnull; }
        return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
    public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

    public static void Destroy(Object o) { Engine.destroy(o, 0f); }
    public static void Destroy(Object o, float t) { Engine.destroy(o, t); }
    public static void DestroyObject(Object o) { Engine.destroy(o, 0f); }
    public static void DestroyObject(Object o, float t) { Engine.destroy(o, t); }
    public static void DontDestroyOnLoad(Object o) { Engine.keep(o); }
    public static Object FindObjectOfType(Type type) { return Engine.find(type); }
    public static T FindObjectOfType<T>() where T : Object { return (T)Engine.find(typeof(T)); }
    public static Object Instantiate(Object o) { return Engine.clone(o, null, null); }
    public static Object Instantiate(Object o, Vector3 position, Quaternion rotation) { return Engine.clone(o, position, rotation); }
}

public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal bool activeself = true;
    internal bool kept;
    internal bool asset;
    readonly Transform t;

    public int layer;
    /// <summary>
    /// Any string is taken as a tag here; Unity throws when the tag is not defined in the tag
    /// manager.
    /// </summary>
    public string tag = "Untagged";

    public GameObject() : this("New Game Object") {}

    public GameObject(string name) {
        this.name = name;
        asset = Engine.assetmode > 0;
        t = new Transform();
        t.owner = this;
        components.Add(t);
        Engine.register(this);
    }

    public Transform transform { get { return t; } }
    public GameObject gameObject { get { return this; } }
    public bool activeSelf { get { return activeself; } }
    public bool activeInHierarchy { get { return activeself && !destroyed && (t.parent == null || t.parent.gameObject.activeInHierarchy); } }

    public void SetActive(bool value) {
        if (activeself == value) { return; }
        bool was = activeInHierarchy;
        activeself = value;
        Engine.activation(this, was);
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

    public Component AddComponent(Type type) {
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true)) {
            if (GetComponent(r.m_Type0) == null) { AddComponent(r.m_Type0); }
        }
        Component c = (Component)Activator.CreateInstance(type, true);
        c.owner = this;
        components.Add(c);
        Engine.added(c);
        return c;
    }

    public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
    public Component GetComponent(Type type) {
        foreach (Component c in components) { if (type.IsInstanceOfType(c) && !c.destroyed) { return c; } }
        return null;
    }
    public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
    public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
    public T[] GetComponentsInChildren<T>() {
        List<T> found = new List<T>();
        Engine.walk(this, false, go => found.AddRange(go.GetComponents<T>()));
        return found.ToArray();
    }

    public void SendMessage(string methodName, SendMessageOptions options) {
        bool received = activeInHierarchy && Engine.send(this, methodName, null);
        if (!received && options == SendMessageOptions.RequireReceiver) { Debug.LogError("SendMessage " + methodName + " has no receiver!"); }
    }
    public void BroadcastMessage(string methodName, object value, SendMessageOptions options) {
        bool received = false;
        Engine.walk(this, false, go => received |= Engine.send(go, methodName, value));
        if (!received && options == SendMessageOptions.RequireReceiver) { Debug.LogError("BroadcastMessage " + methodName + " has no receiver!"); }
    }

    public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
    public Renderer renderer { get { return GetComponent<Renderer>(); } }
    public Collider collider { get { return GetComponent<Collider>(); } }
    public Camera camera { get { return GetComponent<Camera>(); } }
}

public class Component : Object {
    internal GameObject owner;

    public GameObject gameObject { get { return owner; } }
    public Transform transform { get { return owner.transform; } }
    public override string name { get { return owner == null ? string.Empty : owner.name; } set { owner.name = value; } }
    public string tag { get { return owner.tag; } set { owner.tag = value; } }

    public T GetComponent<T>() { return owner.GetComponent<T>(); }
    public Component GetComponent(Type type) { return owner.GetComponent(type); }
    public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
    public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

    public Rigidbody rigidbody { get { return owner.rigidbody; } }
    public Renderer renderer { get { return owner.renderer; } }
    public Collider collider { get { return owner.collider; } }
    public Camera camera { get { return owner.camera; } }
    public Animation animation { get { return GetComponent<Animation>(); } }
}

public class Behaviour : Component {
    internal bool isenabled = true;
    internal bool awoken;
    internal bool started;
    internal bool enablecalled;

    public bool enabled {
        get { return isenabled; }
        set {
            if (isenabled == value) { return; }
            isenabled = value;
            Engine.enabledchanged(this);
        }
    }
}

public class MonoBehaviour : Behaviour {
    public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startcoroutine(this, routine); }
    public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
    public Coroutine StartCoroutine(string methodName, object value) {
        MethodInfo m = Engine.method(GetType(), methodName, value, true);
        // Unlike a message, a coroutine given a value must take it.
        if (m == null || (value != null && m.GetParameters().Length == 0)) {
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }
        object routine = m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
        return StartCoroutine((IEnumerator)routine);
    }
    public void Invoke(string methodName, float time) { Engine.invoke(this, methodName, time); }
}

public sealed class Transform : Component, IEnumerable {
    internal Transform parentt;
    internal readonly List<Transform> children = new List<Transform>();
    Vector3 lp = Vector3.zero;
    Quaternion lr = Quaternion.identity;
    Vector3 ls = Vector3.one;

    internal Transform() {}

    public Vector3 localPosition { get { return lp; } set { lp = value; } }
    public Quaternion localRotation { get { return lr; } set { lr = Quaternion.safe(value); } }
    public Vector3 localScale { get { return ls; } set { ls = value; } }
    public Vector3 position {
        get { return parentt == null ? lp : parentt.TransformPoint(lp); }
        set { lp = parentt == null ? value : parentt.InverseTransformPoint(value); }
    }
    public Quaternion rotation {
        get { return parentt == null ? lr : parentt.rotation * lr; }
        set { Quaternion r = Quaternion.safe(value); lr = parentt == null ? r : Quaternion.Inverse(parentt.rotation) * r; }
    }
    public Vector3 lossyScale { get { return parentt == null ? ls : Vector3.Scale(parentt.lossyScale, ls); } }
    /// <summary>
    /// This property can only be set here; Unity also reads the angles back through it.
    /// </summary>
    public Vector3 localEulerAngles { set { lr = Quaternion.Euler(value.x, value.y, value.z); } }
    public Vector3 forward { get { return rotation * Vector3.forward; } }

    // Setting the parent keeps the world position, rotation and scale, as in Unity.
    public Transform parent {
        get { return parentt; }
        set {
            if (ReferenceEquals(parentt, value)) { return; }
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            bool was = gameObject.activeInHierarchy;
            if (parentt != null) { parentt.children.Remove(this); }
            parentt = value;
            if (value != null) { value.children.Add(this); }
            position = wp;
            rotation = wr;
            Vector3 ps = value == null ? Vector3.one : value.lossyScale;
            ls = new Vector3(div(ws.x, ps.x), div(ws.y, ps.y), div(ws.z, ps.z));
            Engine.activation(gameObject, was);
        }
    }

    internal void setparent(Transform p) {
        parentt = p;
        if (p != null) { p.children.Add(this); }
    }

    public int childCount { get { return children.Count; } }
    public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

    public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
    public Vector3 InverseTransformPoint(Vector3 p) {
        Vector3 s = lossyScale;
        Vector3 v = Quaternion.Inverse(rotation) * (p - position);
        return new Vector3(div(v.x, s.x), div(v.y, s.y), div(v.z, s.z));
    }
    public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
    public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z); }
    public void Rotate(float x, float y, float z) { lr = lr * Quaternion.Euler(x, y, z); }

    static float div(float a, float b) { return b == 0 ? 0 : a / b; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute {
    /// <summary>
    /// Only one required type is held here; Unity's attribute also takes a second and third type.
    /// </summary>
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
}

public class UnityException : Exception {
    public UnityException() {}
    public UnityException(string message) : base(message) {}
}

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

// ----------------------------------------------------------------- the host's side: the frame loop

/// <summary>
/// Not part of Unity: the host's side of the stand-in. The host registers scenes (built in code as
/// a scene file would hold them), prefabs and layer names, loads a scene, feeds input and contacts
/// and runs frames; Time.time is simulated, deltaTime seconds a frame.
/// </summary>
public static class Engine {
    public static float deltaTime = 0.02f;
    /// <summary>The physics step: FixedUpdate runs once for each whole step that a frame's time covers.</summary>
    public static readonly float fixedDeltaTime = 0.02f;
    static float fixedtime;
    public static string persistentDataPath = setting("UNITY_PERSISTENT_DATA_PATH",
        Path.Combine(Path.GetTempPath(), "unity-standin", "persistent"));
    public static string streamingAssetsPath = setting("UNITY_STREAMING_ASSETS_PATH",
        Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
    public static RuntimePlatform platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), setting("UNITY_PLATFORM", "Android"));
    public static NetworkReachability internetReachability = (NetworkReachability)Enum.Parse(typeof(NetworkReachability),
        setting("UNITY_INTERNET_REACHABILITY", "ReachableViaLocalAreaNetwork"));

    internal static int assetmode;
    static int quiet;
    static bool loading;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<GameObject> fresh = new List<GameObject>();
    static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
    internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
    static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
    static readonly List<Routine> routines = new List<Routine>();
    static readonly List<Pending> invokes = new List<Pending>();
    static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
    static int frameno;
    static object pendinglevel;
    static bool quitrequested;
    static bool pointerdown, pointerwasdown;
    static Vector3 pointerat;
    static GameObject hover, pressed;
    static readonly HashSet<KeyCode> keysnext = new HashSet<KeyCode>();

    internal static int loadedlevel = -1;
    internal static string loadedlevelname = string.Empty;

    public static bool quit { get; private set; }
    public static TouchScreenKeyboard keyboard { get; internal set; }

    static string setting(string name, string fallback) {
        string v = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(v) ? fallback : v;
    }

    public static void scene(int index, string name, Action build) { scenes[index] = new KeyValuePair<string, Action>(name, build); }
    public static void layer(int index, string name) { layers[name] = index; }

    /// <summary>
    /// Builds a prefab outside the scene: an asset that only Instantiate and asset bundles bring in.
    /// It is kept under its name for AssetBundle.mainAsset.
    /// </summary>
    public static GameObject prefab(string name, Action<GameObject> build) {
        assetmode++;
        quiet++;
        try {
            GameObject go = new GameObject(name);
            build(go);
            prefabs[name] = go;
            return go;
        } finally {
            assetmode--;
            quiet--;
        }
    }

    /// <summary>The loaded objects, in the order they were made.</summary>
    public static IEnumerable<GameObject> loaded { get { return objects.Where(o => !o.destroyed).ToList(); } }

    public static void frame() {
        if (quit) { return; }
        frameno++;
        Time.time += deltaTime * Time.timeScale;
        Time.deltaTime = deltaTime * Time.timeScale;
        fixedtime += deltaTime * Time.timeScale;
        input();
        startpass();
        // There is no cap on the steps: a frame of 0.1 s runs five steps of 0.02 s, however long
        // the frame is, where Unity stops at Time.maximumDeltaTime.
        for (; fixedtime + 1e-5f >= fixedDeltaTime; fixedtime -= fixedDeltaTime) { pass("FixedUpdate"); }
        startpass();
        pass("Update");
        resume();
        invokepass();
        // OnGUI is never sent here, while Unity's frame calls it after LateUpdate.
        pass("LateUpdate");
        endofframe();
    }

    public static void run(float seconds) {
        for (int i = (int)Math.Round(seconds / deltaTime); i > 0 && !quit; i--) { frame(); }
    }

    /// <summary>The pointer (mouse and first touch) for the next frames: its screen point and whether it is pressed.</summary>
    public static void pointer(Vector3 screenpoint, bool down) {
        pointerat = screenpoint;
        pointerdown = down;
    }

    public static void key(KeyCode code) { keysnext.Add(code); }
    public static void tilt(float x) { Input.acceleration = new Vector3(x, -1f, 0f); }

    public static void pause(bool paused) {
        foreach (Behaviour b in live()) { call(b, "OnApplicationPause", paused, true); }
    }

    /// <summary>
    /// A contact between a and b as the physics engine reports it: trigger messages when either
    /// collider is a trigger, else collision messages with the point between them. False when
    /// either has no enabled collider on an active object.
    /// </summary>
    public static bool contact(GameObject a, GameObject b, bool enter) {
        Collider ca = a == null ? null : a.GetComponent<Collider>();
        Collider cb = b == null ? null : b.GetComponent<Collider>();
        if (ca == null || cb == null || !ca.enabled || !cb.enabled || !a.activeInHierarchy || !b.activeInHierarchy) { return false; }
        if (ca.isTrigger || cb.isTrigger) {
            string message = enter ? "OnTriggerEnter" : "OnTriggerExit";
            send(a, message, cb);
            send(b, message, ca);
        } else {
            string message = enter ? "OnCollisionEnter" : "OnCollisionExit";
            Vector3 point = (a.transform.position + b.transform.position) * 0.5f;
            send(a, message, new Collision(cb, point));
            send(b, message, new Collision(ca, point));
        }
        return true;
    }

    /// <summary>Destroys everything, with the messages that go with it, and clears the engine's state.</summary>
    public static void reset() {
        destroyroots(false);
        objects.Clear();
        fresh.Clear();
        scenes.Clear();
        prefabs.Clear();
        layers.Clear();
        doomed.Clear();
        routines.Clear();
        invokes.Clear();
        frameno = 0;
        deltaTime = fixedDeltaTime;
        fixedtime = 0;
        pendinglevel = null;
        quitrequested = false;
        quit = false;
        pointerdown = pointerwasdown = false;
        hover = pressed = null;
        keysnext.Clear();
        keyboard = null;
        loadedlevel = -1;
        loadedlevelname = string.Empty;
        Time.time = 0;
        Time.timeScale = 1;
        Input.clear();
        Physics.gravity = new Vector3(0, -9.81f, 0);
        Caching.clear();
        PlayerPrefs.reload();
    }

    // ------------------------------------------------------------------ scene and lifecycle

    internal static void register(GameObject go) {
        if (go.asset) { return; }
        objects.Add(go);
        if (loading) { fresh.Add(go); }
    }

    static bool inscene(GameObject go) { return !go.asset && !go.destroyed; }

    internal static void added(Component c) {
        GameObject go = c.gameObject;
        if (quiet > 0 || loading || !inscene(go) || !go.activeInHierarchy) { return; }
        awaken(c);
    }

    static void awaken(Component c) {
        Behaviour b = c as Behaviour;
        if (b == null || b.destroyed) { return; }
        if (!b.awoken) {
            b.awoken = true;
            call(b, "Awake", null, false);
        }
        if (b.isenabled && !b.enablecalled && !b.destroyed && b.gameObject.activeInHierarchy) {
            b.enablecalled = true;
            call(b, "OnEnable", null, false);
        }
    }

    static void sleep(Behaviour b) {
        if (!b.enablecalled) { return; }
        b.enablecalled = false;
        call(b, "OnDisable", null, false);
    }

    internal static void activation(GameObject go, bool was) {
        if (quiet > 0 || loading || !inscene(go)) { return; }
        bool now = go.activeInHierarchy;
        if (was == now) { return; }
        if (now) {
            wake(go);
        } else {
            walk(go, true, o => {
                foreach (Behaviour b in o.components.OfType<Behaviour>().ToList()) {
                    sleep(b);
                    routines.RemoveAll(r => r.owner == b);
                }
            });
        }
    }

    /// <summary>Awake and OnEnable for the active part of go's tree.</summary>
    static void wake(GameObject go) {
        walk(go, false, o => { foreach (Component c in o.components.ToList()) { if (o.activeInHierarchy) { awaken(c); } } });
    }

    /// <summary>Destroys every root object and its tree, those that DontDestroyOnLoad keeps too unless spared.</summary>
    static void destroyroots(bool sparekept) {
        foreach (GameObject go in objects.ToList()) {
            if (!go.destroyed && go.transform.parent == null && !(sparekept && go.kept)) { destroynow(go); }
        }
    }

    internal static void enabledchanged(Behaviour b) {
        if (quiet > 0 || loading || !inscene(b.gameObject) || !b.gameObject.activeInHierarchy || !b.awoken) { return; }
        if (b.isenabled) { awaken(b); } else { sleep(b); }
    }

    /// <summary>Depth first from go; inactive subtrees are skipped unless includeInactive.</summary>
    internal static void walk(GameObject go, bool includeInactive, Action<GameObject> visit) {
        if (go == null || (!includeInactive && !go.activeInHierarchy)) { return; }
        visit(go);
        foreach (Transform child in go.transform.children.ToList()) {
            if (includeInactive || child.gameObject.activeself) { walk(child.gameObject, includeInactive, visit); }
        }
    }

    static GameObject root(GameObject go) {
        Transform t = go.transform;
        while (t.parent != null) { t = t.parent; }
        return t.gameObject;
    }

    internal static void keep(Object o) {
        GameObject go = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
        if (go != null) { root(go).kept = true; }
    }

    internal static Object find(Type type) {
        foreach (GameObject go in objects.ToList()) {
            if (go.destroyed || !go.activeInHierarchy) { continue; }
            foreach (Component c in go.components) {
                if (type.IsInstanceOfType(c) && !c.destroyed) { return c; }
            }
        }
        return null;
    }

    static IEnumerable<Behaviour> live() {
        List<Behaviour> found = new List<Behaviour>();
        foreach (GameObject go in objects.ToList()) {
            if (go.destroyed || !go.activeInHierarchy) { continue; }
            found.AddRange(go.components.OfType<Behaviour>());
        }
        return found;
    }

    static void startpass() {
        foreach (Behaviour b in live()) {
            if (!b.started && b.awoken && b.isenabled && !b.destroyed && b.gameObject.activeInHierarchy) {
                b.started = true;
                call(b, "Start", null, false);
            }
        }
    }

    static void pass(string message) {
        foreach (Behaviour b in live()) {
            if (b.started && b.isenabled && !b.destroyed && b.gameObject.activeInHierarchy) { call(b, message, null, false); }
        }
    }

    internal static void destroy(Object o, float t) {
        if (o == null) { return; }
        doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
    }

    static void endofframe() {
        bury();
        if (quitrequested) {
            quitrequested = false;
            foreach (Behaviour b in live()) { call(b, "OnApplicationQuit", null, false); }
            destroyroots(false);
            quit = true;
            return;
        }
        if (pendinglevel != null) {
            object level = pendinglevel;
            pendinglevel = null;
            int index = level is int ? (int)level : scenes.Where(s => s.Value.Key == (string)level).Select(s => s.Key).DefaultIfEmpty(-1).First();
            load(index);
        }
    }

    static void bury() {
        foreach (KeyValuePair<Object, float> d in doomed.ToList()) {
            if (d.Value <= Time.time + deltaTime / 2) {
                doomed.Remove(d);
                destroynow(d.Key);
            }
        }
    }

    static void destroynow(Object o) {
        if (ReferenceEquals(o, null) || o.destroyed) { return; }
        GameObject go = o as GameObject;
        if (go != null) {
            if (go.activeInHierarchy && inscene(go)) {
                walk(go, false, x => { foreach (Behaviour b in x.components.OfType<Behaviour>().ToList()) { sleep(b); } });
            }
            walk(go, true, x => {
                foreach (Behaviour b in x.components.OfType<Behaviour>().ToList()) {
                    if (b.awoken) { call(b, "OnDestroy", null, false); }
                }
            });
            walk(go, true, x => {
                x.destroyed = true;
                foreach (Component c in x.components) { c.destroyed = true; }
            });
            if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); }
            objects.RemoveAll(x => x.destroyed);
            routines.RemoveAll(r => r.owner.destroyed);
            return;
        }
        Component comp = o as Component;
        if (comp != null) {
            // A Transform is left in place without a message; Unity also refuses to destroy it,
            // but logs an error.
            if (comp is Transform) { return; }
            Behaviour b = comp as Behaviour;
            if (b != null) {
                sleep(b);
                if (b.awoken) { call(b, "OnDestroy", null, false); }
                routines.RemoveAll(r => r.owner == b);
            }
            comp.destroyed = true;
            comp.gameObject.components.Remove(comp);
            return;
        }
        o.destroyed = true;
    }

    internal static void requestlevel(object level) { pendinglevel = level; }
    internal static void requestquit() { quitrequested = true; }
    internal static int levels { get { return scenes.Count == 0 ? 0 : scenes.Keys.Max() + 1; } }

    public static void load(int index) {
        KeyValuePair<string, Action> scene;
        if (!scenes.TryGetValue(index, out scene)) {
            Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
            return;
        }
        destroyroots(true);
        doomed.RemoveAll(d => d.Key.destroyed);
        Debug.Log("<LEVEL " + index + " " + scene.Key + ">");
        loadedlevel = index;
        loadedlevelname = scene.Key;
        loading = true;
        fresh.Clear();
        try {
            scene.Value();
        } finally {
            loading = false;
        }
        // Every object of the scene exists before the first Awake runs.
        foreach (GameObject go in fresh.ToList()) {
            if (inscene(go) && go.activeInHierarchy) {
                foreach (Component c in go.components.ToList()) {
                    if (go.activeInHierarchy) { awaken(c); }
                }
            }
        }
        fresh.Clear();
        bury();
    }

    // ------------------------------------------------------------------ Instantiate

    internal static Object clone(Object o, Vector3? position, Quaternion? rotation) {
        GameObject src = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
        // Any other Object, such as a Material, also throws here with the null message; Unity
        // clones those too.
        if (src == null) { throw new ArgumentException("The Object you want to instantiate is null."); }
        Dictionary<Object, Object> map = new Dictionary<Object, Object>();
        GameObject dst;
        quiet++;
        try {
            dst = copytree(src, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList()) {
                if (pair.Key is Component && !(pair.Key is Transform)) { copyfields((Component)pair.Key, (Component)pair.Value, map); }
            }
            dst.name = src.name + "(Clone)";
            if (position.HasValue) { dst.transform.position = position.Value; }
            if (rotation.HasValue) { dst.transform.rotation = rotation.Value; }
        } finally {
            quiet--;
        }
        if (!loading && dst.activeInHierarchy) {
            wake(dst);
        }
        return o is Component ? map[o] : dst;
    }

    static GameObject copytree(GameObject src, Dictionary<Object, Object> map) {
        GameObject dst = new GameObject(src.name);
        dst.layer = src.layer;
        dst.tag = src.tag;
        dst.activeself = src.activeself;
        dst.transform.localPosition = src.transform.localPosition;
        dst.transform.localRotation = src.transform.localRotation;
        dst.transform.localScale = src.transform.localScale;
        map[src] = dst;
        map[src.transform] = dst.transform;
        foreach (Component c in src.components) {
            if (c is Transform || c.destroyed) { continue; }
            Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
            copy.owner = dst;
            dst.components.Add(copy);
            map[c] = copy;
        }
        foreach (Transform child in src.transform.children) {
            GameObject copy = copytree(child.gameObject, map);
            copy.transform.setparent(dst.transform);
        }
        return dst;
    }

    // Scripts get their serialized fields (public ones); the engine's own components get all of theirs.
    static void copyfields(Component src, Component dst, Dictionary<Object, Object> map) {
        Behaviour sb = src as Behaviour;
        if (sb != null) { ((Behaviour)dst).isenabled = sb.isenabled; }
        bool script = src is MonoBehaviour;
        Type stop = script ? typeof(MonoBehaviour) : typeof(Behaviour);
        for (Type t = src.GetType(); t != null && t != stop && t != typeof(Component); t = t.BaseType) {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                // Private fields marked SerializeField are skipped, though Unity serializes and
                // clones them; a public field of a type Unity cannot serialize, such as a
                // Dictionary, is still copied here, where Unity's clone keeps its own initial
                // value.
                if (script && (!f.IsPublic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))) { continue; }
                object v = f.GetValue(src);
                // Each clone gets its own copy of a material here; in Unity the cloned renderer
                // shares the original's material.
                if (v is Material) { v = new Material((Material)v); }
                f.SetValue(dst, remap(v, map));
            }
        }
    }

    static object remap(object v, Dictionary<Object, Object> map) {
        Object uo = v as Object;
        if (uo != null) {
            Object to;
            return map.TryGetValue(uo, out to) ? to : v;
        }
        Array a = v as Array;
        if (a != null) {
            Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) { n.SetValue(remap(a.GetValue(i), map), i); }
            return n;
        }
        IList list = v as IList;
        if (list != null && v.GetType().IsGenericType) {
            IList n = (IList)Activator.CreateInstance(v.GetType());
            foreach (object item in list) { n.Add(remap(item, map)); }
            return n;
        }
        return v;
    }

    // ------------------------------------------------------------------ messages

    /// <summary>
    /// The method that Unity would call for a message: the most derived declaration of that name on
    /// a script, public or private, taking the value when it has one parameter.
    /// </summary>
    internal static MethodInfo method(Type type, string name, object value, bool withvalue) {
        string key = type.AssemblyQualifiedName + ":" + name;
        MethodInfo[] found;
        if (!methods.TryGetValue(key, out found)) {
            found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
                if (found.Length > 0) { break; }
            }
            methods[key] = found;
        }
        if (withvalue) {
            foreach (MethodInfo m in found) {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { return m; }
            }
        }
        return found.FirstOrDefault(m => m.GetParameters().Length == 0);
    }

    internal static bool call(Component c, string name, object value, bool withvalue) {
        if (!(c is MonoBehaviour) || c.destroyed) { return false; }
        MethodInfo m = method(c.GetType(), name, value, withvalue);
        if (m == null) { return false; }
        try {
            m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : null);
        } catch (TargetInvocationException x) {
            Debug.LogException(x.InnerException);
        }
        return true;
    }

    internal static bool send(GameObject go, string name, object value) {
        bool received = false;
        foreach (Component c in go.components.ToList()) { received |= call(c, name, value, true); }
        return received;
    }

    // ------------------------------------------------------------------ coroutines and Invoke

    class Routine {
        public MonoBehaviour owner;
        public IEnumerator body;
        public Coroutine handle;
        public object wait;
        public float since;
        public int frame;
    }

    class Pending {
        public MonoBehaviour owner;
        public string name;
        public float at;
    }

    internal static Coroutine startcoroutine(MonoBehaviour owner, IEnumerator body) {
        if (!owner.gameObject.activeInHierarchy) {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
            return null;
        }
        Routine r = new Routine { owner = owner, body = body, handle = new Coroutine() };
        if (step(r)) { routines.Add(r); }
        return r.handle;
    }

    static bool step(Routine r) {
        try {
            if (r.body.MoveNext()) {
                r.wait = r.body.Current;
                r.since = Time.time;
                r.frame = frameno;
                return true;
            }
        } catch (Exception x) {
            Debug.LogException(x);
        }
        r.handle.done = true;
        return false;
    }

    static bool ready(Routine r) {
        if (r.frame >= frameno) { return false; }
        if (r.wait is WaitForSeconds) { return Time.time >= r.since + ((WaitForSeconds)r.wait).seconds - deltaTime / 2; }
        if (r.wait is WWW) { ((WWW)r.wait).complete(); return true; }
        if (r.wait is Coroutine) { return ((Coroutine)r.wait).done; }
        return true;
    }

    static void resume() {
        foreach (Routine r in routines.ToList()) {
            if (!routines.Contains(r)) { continue; }
            if (r.owner.destroyed) {
                routines.Remove(r);
                continue;
            }
            if (ready(r) && !step(r)) { routines.Remove(r); }
        }
    }

    internal static void invoke(MonoBehaviour owner, string name, float time) {
        invokes.Add(new Pending { owner = owner, name = name, at = Time.time + time });
    }

    static void invokepass() {
        foreach (Pending p in invokes.ToList()) {
            if (p.at > Time.time + deltaTime / 2) { continue; }
            invokes.Remove(p);
            call(p.owner, p.name, null, false);
        }
    }

    // ------------------------------------------------------------------ input

    static void input() {
        bool down = pointerdown && !pointerwasdown;
        bool up = !pointerdown && pointerwasdown;
        Input.set(pointerat, pointerdown, down, up, keysnext);
        keysnext.Clear();
        pointerwasdown = pointerdown;
        Camera cam = Camera.main;
        GameObject over = null;
        RaycastHit hit;
        if (cam != null && Physics.Raycast(cam.ScreenPointToRay(pointerat), out hit, float.PositiveInfinity, ~(1 << 2))) {
            over = hit.collider.gameObject;
        }
        // Only OnMouseExit, OnMouseDown and OnMouseUp are sent; Unity also sends OnMouseEnter,
        // OnMouseOver, OnMouseDrag and OnMouseUpAsButton.
        if (hover != null && hover != over) { send(hover, "OnMouseExit", null); }
        hover = over;
        if (down && over != null) {
            pressed = over;
            send(over, "OnMouseDown", null);
        }
        if (up && pressed != null) {
            send(pressed, "OnMouseUp", null);
            pressed = null;
        }
    }
}

public class YieldInstruction {}

public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class Coroutine : YieldInstruction {
    internal bool done;
}

public static class Time {
    public static float time { get; internal set; }
    /// <summary>
    /// This keeps the frame's step during FixedUpdate too; in Unity it reads fixedDeltaTime there.
    /// </summary>
    public static float deltaTime { get; internal set; }
    public static float timeScale = 1f;
    /// <summary>
    /// This is read only here; Unity lets scripts set Time.fixedDeltaTime.
    /// </summary>
    public static float fixedDeltaTime { get { return Engine.fixedDeltaTime; } }
}

// ----------------------------------------------------------------- application, settings, logging

public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxPlayer, IPhonePlayer, Android }
public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
public enum ThreadPriority { Low, BelowNormal, Normal, High }
public enum SystemLanguage { English }

public static class Application {
    public static string persistentDataPath { get { Directory.CreateDirectory(Engine.persistentDataPath); return Engine.persistentDataPath; } }
    public static string streamingAssetsPath { get { return Engine.streamingAssetsPath; } }
    public static string dataPath { get { return AppContext.BaseDirectory; } }
    public static string temporaryCachePath { get { return Path.GetTempPath(); } }
    public static string absoluteURL { get { return string.Empty; } }
    public static RuntimePlatform platform { get { return Engine.platform; } }
    public static NetworkReachability internetReachability { get { return Engine.internetReachability; } }
    /// <summary>
    /// backgroundLoadingPriority, runInBackground and targetFrameRate give fixed values and cannot
    /// be set here; Unity lets scripts set each of them.
    /// </summary>
    public static ThreadPriority backgroundLoadingPriority { get { return ThreadPriority.Normal; } }
    public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
    public static bool genuine { get { return true; } }
    public static bool isEditor { get { return false; } }
    public static bool runInBackground { get { return false; } }
    public static int targetFrameRate { get { return -1; } }
    public static string unityVersion { get { return "4 (stand-in)"; } }
    public static bool webSecurityEnabled { get { return false; } }
    public static string webSecurityHostUrl { get { return string.Empty; } }
    public static int levelCount { get { return Engine.levels; } }
    public static int loadedLevel { get { return Engine.loadedlevel; } }
    public static string loadedLevelName { get { return Engine.loadedlevelname; } }

    public static void LoadLevel(int index) { Engine.requestlevel(index); }
    public static void LoadLevel(string name) { Engine.requestlevel(name); }
    public static void Quit() { Engine.requestquit(); }
    /// <summary>
    /// This only prints; Unity opens the address in the device's browser.
    /// </summary>
    public static void OpenURL(string url) { Debug.Log("<OPEN URL> " + url); }
}

public static class Debug {
    public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
    public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    public static void LogException(Exception x) {
        // Only the first line of the stack trace is printed; Unity's console keeps the whole
        // trace.
        string at = x.StackTrace == null ? string.Empty : x.StackTrace.Split('\n')[0].Trim();
        Console.WriteLine("EXCEPTION: " + x.GetType().Name + ": " + x.Message + " " + at);
    }
    /// <summary>
    /// This draws nothing here; Unity draws the line in the editor's Scene view.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end) {}
}

/// <summary>Kept in PlayerPrefs.json under persistentDataPath, written on each change.</summary>
public static class PlayerPrefs {
    static Dictionary<string, string> values;
    static string file;

    static Dictionary<string, string> prefs() {
        string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        if (values == null || file != path) {
            file = path;
            values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }
        return values;
    }

    internal static void reload() { values = null; }

    public static string GetString(string key) { return GetString(key, string.Empty); }
    public static string GetString(string key, string defaultValue) {
        string v;
        return prefs().TryGetValue(key, out v) ? v : defaultValue;
    }
    public static void SetString(string key, string value) {
        prefs()[key] = value;
        Save();
    }
    public static void DeleteKey(string key) {
        prefs().Remove(key);
        Save();
    }
    public static void Save() { File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(prefs())); }
}

// ----------------------------------------------------------------- math

public struct Vector2 {
    public float x;
    public float y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
}

public struct Vector3 {
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
    public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    public static Vector3 up { get { return new Vector3(0, 1, 0); } }
    public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

    public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator *(float d, Vector3 a) { return a * d; }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
    public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
    public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }

    public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
    public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    public static Vector3 Reflect(Vector3 inDirection, Vector3 inNormal) { return -2f * Dot(inNormal, inDirection) * inNormal + inDirection; }
    public static float Angle(Vector3 from, Vector3 to) {
        float d = Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f);
        return (float)(Math.Acos(d) * 180.0 / Math.PI);
    }
}

public struct Quaternion {
    public float x;
    public float y;
    public float z;
    public float w;

    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

    // A zero quaternion is no rotation: Unity reports it as invalid, and here the object is left unturned.
    internal static Quaternion safe(Quaternion q) {
        double n = Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        if (n < 1e-6) {
            Debug.LogError("Invalid rotation: a zero quaternion");
            return identity;
        }
        return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
    }

    static Quaternion axis(double angle, float ax, float ay, float az) {
        double h = angle * Math.PI / 360.0;
        float s = (float)Math.Sin(h);
        return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
    }

    // Unity's order: z, then x, then y.
    public static Quaternion Euler(float x, float y, float z) { return axis(y, 0, 1, 0) * axis(x, 1, 0, 0) * axis(z, 0, 0, 1); }

    public static Quaternion Inverse(Quaternion q) {
        float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
        if (n < 1e-12f) { return identity; }
        return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) {
        return new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v) {
        Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new Vector3(p.x, p.y, p.z);
    }
}

public struct Color {
    public float r;
    public float g;
    public float b;
    public float a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1f) {}
}

public struct Rect {
    public float x;
    public float y;
    public float width;
    public float height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
}

public struct Ray {
    public Vector3 origin;
    public Vector3 direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    public Vector3 GetPoint(float distance) { return origin + direction * distance; }
}

public static class Mathf {
    public static float Min(float a, float b) { return a < b ? a : b; }
    public static float Max(float a, float b) { return a > b ? a : b; }
    public static int Max(int a, int b) { return a > b ? a : b; }
    public static float Abs(float f) { return Math.Abs(f); }
    public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
}

public static class Random {
    static System.Random rng = new System.Random();
    public static int seed { set { rng = new System.Random(value); } }
    // The upper bound is excluded for ints and included for floats.
    public static int Range(int min, int max) { return max <= min ? min : min + rng.Next(max - min); }
    public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
}

// ----------------------------------------------------------------- input

public enum KeyCode { None = 0, Escape = 27 }
public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch {
    public Vector2 position;
    public TouchPhase phase;
}

/// <summary>The state that Engine.pointer, key and tilt gave for this frame; one touch follows the pointer.</summary>
public static class Input {
    static bool held, down, up;
    static Vector3 mouse;
    static Touch[] touchlist = new Touch[0];
    static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

    public static Vector3 mousePosition { get { return mouse; } }
    public static Vector3 acceleration { get; internal set; }
    public static int touchCount { get { return touchlist.Length; } }
    public static Touch[] touches { get { return (Touch[])touchlist.Clone(); } }
    public static Touch GetTouch(int index) { return touchlist[index]; }
    /// <summary>
    /// Only button 0 follows the pointer; buttons 1 and 2 always read false here, while Unity
    /// reports them.
    /// </summary>
    public static bool GetMouseButton(int button) { return button == 0 && held; }
    public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
    public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    /// <summary>
    /// A key fed through Engine.key lasts one frame, so GetKey reads the same as GetKeyDown; in
    /// Unity GetKey stays true for every frame the key is held.
    /// </summary>
    public static bool GetKey(KeyCode key) { return keys.Contains(key); }

    internal static void set(Vector3 at, bool isheld, bool isdown, bool isup, IEnumerable<KeyCode> pressed) {
        bool moved = at != mouse;
        mouse = at;
        held = isheld;
        down = isdown;
        up = isup;
        keys.Clear();
        keys.UnionWith(pressed);
        TouchPhase phase = isdown ? TouchPhase.Began : isup ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
        touchlist = isheld || isup ? new[] { new Touch { position = at, phase = phase } } : new Touch[0];
    }

    internal static void clear() {
        set(Vector3.zero, false, false, false, new KeyCode[0]);
        acceleration = new Vector3(0, -1f, 0);
    }
}

public sealed class TouchScreenKeyboard {
    public string text;
    public bool done { get; internal set; }
    public bool wasCanceled { get; internal set; }

    public static TouchScreenKeyboard Open(string text) {
        TouchScreenKeyboard k = new TouchScreenKeyboard { text = text ?? string.Empty };
        Engine.keyboard = k;
        Debug.Log("<KEYBOARD OPEN> " + k.text);
        return k;
    }

    /// <summary>Not part of Unity: the host closes the keyboard when the player is done typing.</summary>
    public void close() { done = true; }
}

// ----------------------------------------------------------------- cameras, physics, colliders

public sealed class Screen {
    /// <summary>
    /// The screen is a fixed 800 by 480 here; Unity gives the device's screen size.
    /// </summary>
    public static int width { get { return 800; } }
    public static int height { get { return 480; } }
}

/// <summary>Every camera projects orthographically, looking along its forward axis.</summary>
public sealed class Camera : Behaviour {
    public float orthographicSize = 5f;

    public static Camera main { get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); } }
    public static Camera[] allCameras {
        get { return Engine.loaded.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Camera>()).Where(c => c.enabled).ToArray(); }
    }

    public Ray ScreenPointToRay(Vector3 p) {
        float aspect = (float)Screen.width / Screen.height;
        float nx = p.x / Screen.width - 0.5f;
        float ny = p.y / Screen.height - 0.5f;
        Quaternion r = transform.rotation;
        float h = orthographicSize * 2f;
        // The ray starts in the camera's own plane; Unity's orthographic ray starts on the near
        // clip plane, so hit distances here are longer by that clip distance.
        return new Ray(transform.position + r * new Vector3(nx * h * aspect, ny * h, 0), r * Vector3.forward);
    }

    public Vector3 WorldToScreenPoint(Vector3 w) {
        float aspect = (float)Screen.width / Screen.height;
        Vector3 v = Quaternion.Inverse(transform.rotation) * (w - transform.position);
        float h = orthographicSize * 2f;
        return new Vector3((v.x / (h * aspect) + 0.5f) * Screen.width, (v.y / h + 0.5f) * Screen.height, v.z);
    }
}

public struct LayerMask {
    public static int NameToLayer(string layerName) {
        // Of the built-in layers only Default is known here, and the others give -1 unless
        // Engine.layer registered them; Unity always knows its built-in layers, such as Ignore
        // Raycast and Water.
        if (layerName == "Default") { return 0; }
        int index;
        return Engine.layers.TryGetValue(layerName, out index) ? index : -1;
    }
}

public struct RaycastHit {
    public Vector3 point;
    public float distance;
    public Collider collider;
    public Transform transform { get { return collider == null ? null : collider.transform; } }
    public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
}

public static class Physics {
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);

    /// <summary>The nearest enabled collider on an active object of the mask's layers, triggers included.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) {
        hitInfo = new RaycastHit();
        bool hit = false;
        foreach (GameObject go in Engine.loaded) {
            if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) { continue; }
            foreach (Collider c in go.GetComponents<Collider>()) {
                if (!c.enabled) { continue; }
                Vector3 o = c.transform.InverseTransformPoint(ray.origin);
                Vector3 d = c.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
                float t;
                if (c.intersect(o, d, out t) && t <= distance && (!hit || t < hitInfo.distance)) {
                    hit = true;
                    hitInfo.point = ray.GetPoint(t);
                    hitInfo.distance = t;
                    hitInfo.collider = c;
                }
            }
        }
        return hit;
    }
}

public abstract class Collider : Component {
    public bool enabled = true;
    public bool isTrigger;

    public Rigidbody attachedRigidbody {
        get {
            for (Transform t = transform; t != null; t = t.parent) {
                Rigidbody r = t.GetComponent<Rigidbody>();
                if (r != null) { return r; }
            }
            return null;
        }
    }

    /// <summary>The ray o + d t in the collider's local space; t is also the world distance.</summary>
    internal abstract bool intersect(Vector3 o, Vector3 d, out float t);

    internal static bool box(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float t) {
        float near = 0f, far = float.PositiveInfinity;
        float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
        t = 0;
        if (os[0] >= mins[0] && os[0] <= maxs[0] && os[1] >= mins[1] && os[1] <= maxs[1] && os[2] >= mins[2] && os[2] <= maxs[2]) { return false; }
        for (int i = 0; i < 3; i++) {
            if (Math.Abs(ds[i]) < 1e-9f) {
                if (os[i] < mins[i] || os[i] > maxs[i]) { return false; }
                continue;
            }
            float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            if (near > far) { return false; }
        }
        t = near;
        return true;
    }
}

public sealed class BoxCollider : Collider {
    public Vector3 center;
    public Vector3 size = Vector3.one;
    internal override bool intersect(Vector3 o, Vector3 d, out float t) { return box(o, d, center - size * 0.5f, center + size * 0.5f, out t); }
}

public sealed class SphereCollider : Collider {
    public Vector3 center;
    public float radius = 0.5f;
    internal override bool intersect(Vector3 o, Vector3 d, out float t) {
        Vector3 m = o - center;
        float a = Vector3.Dot(d, d), b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - radius * radius;
        t = 0;
        float disc = b * b - a * c;
        if (c <= 0 || disc < 0 || b > 0) { return false; }
        t = (-b - (float)Math.Sqrt(disc)) / a;
        return true;
    }
}

/// <summary>Tested as the box around it.</summary>
public sealed class CapsuleCollider : Collider {
    public Vector3 center;
    public float radius = 0.5f;
    public float height = 2f;
    internal override bool intersect(Vector3 o, Vector3 d, out float t) {
        // The capsule lies along local y only; Unity's capsule can also lie along x or z by its
        // direction field.
        Vector3 half = new Vector3(radius, Math.Max(height / 2f, radius), radius);
        return box(o, d, center - half, center + half, out t);
    }
}

public struct ContactPoint {
    public Vector3 point;
}

public class Collision {
    public readonly Collider collider;
    public readonly ContactPoint[] contacts;
    internal Collision(Collider other, Vector3 point) {
        collider = other;
        contacts = new[] { new ContactPoint { point = point } };
    }
}

[Flags]
public enum RigidbodyConstraints {
    None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
    FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
    FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
}
public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

/// <summary>Keeps its fields; forces change the velocity and MovePosition the position, nothing moves by itself.</summary>
public sealed class Rigidbody : Component {
    public Vector3 velocity;
    public Vector3 angularVelocity;
    public bool isKinematic;
    public bool useGravity = true;
    public RigidbodyConstraints constraints;
    public float drag;
    public float angularDrag = 0.05f;
    public float mass = 1f;
    public Vector3 centerOfMass;
    public RigidbodyInterpolation interpolation;
    public CollisionDetectionMode collisionDetectionMode;

    public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
    public void AddForce(Vector3 force, ForceMode mode) {
        if (isKinematic) { return; }
        // Constraints are not applied, so a force changes the velocity along a frozen axis too; in
        // Unity a frozen axis does not move.
        switch (mode) {
        case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
        case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
        case ForceMode.Impulse: velocity += force / mass; break;
        case ForceMode.VelocityChange: velocity += force; break;
        }
    }

    /// <summary>
    /// The position changes at once; Unity applies MovePosition during the next physics step.
    /// </summary>
    public void MovePosition(Vector3 position) { transform.position = position; }
}

public class Joint : Component {
    public Rigidbody connectedBody;
    public Vector3 anchor;
}

public sealed class SpringJoint : Joint {
    public float spring = 2f;
    public float damper = 0.2f;
    public float maxDistance;
}

// ----------------------------------------------------------------- rendering, sound, animation

public class Texture : Object {
    public int width;
    public int height;
}

public sealed class Texture2D : Texture {
    public Texture2D(int width, int height) {
        this.width = width;
        this.height = height;
    }
}

public sealed class Sprite : Object {
    public Texture2D texture;
    /// <summary>
    /// The rect and pivot are ignored; Unity's sprite takes that part of the texture, with that
    /// pivot.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
}

public sealed class Material : Object {
    public Color color = new Color(1, 1, 1, 1);
    public Texture mainTexture;
    internal Material() {}
    internal Material(Material source) {
        color = source.color;
        mainTexture = source.mainTexture;
    }
}

public class Renderer : Component {
    public bool enabled = true;
    Material m;
    /// <summary>
    /// A renderer starts with no material here, and the first read makes a new white one; Unity's
    /// first read copies the renderer's shared material.
    /// </summary>
    public Material material { get { return m ?? (m = new Material()); } }
}

public sealed class MeshRenderer : Renderer {}

public sealed class SpriteRenderer : Renderer {
    public Sprite sprite;
    public Color color = new Color(1, 1, 1, 1);
}

public sealed class TextMesh : Component {
    public string text = string.Empty;
}

public sealed class AudioClip : Object {
    /// <summary>
    /// Only the name is kept; Unity makes a clip with that many samples, channels and that
    /// frequency.
    /// </summary>
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) { return new AudioClip { name = name }; }
}

/// <summary>Prints a line where a sound plays.</summary>
public sealed class AudioSource : Behaviour {
    public AudioClip clip;
    public bool loop;
    /// <summary>
    /// This stays true after Play until Stop, even for a clip that does not loop; Unity's turns
    /// false when the clip ends.
    /// </summary>
    public bool isPlaying { get; private set; }

    public void Play() {
        isPlaying = true;
        Debug.Log("<SOUND> " + (clip == null ? "(no clip)" : clip.name) + " on " + name + (loop ? " (loop)" : string.Empty));
    }
    public void Stop() { isPlaying = false; }
}

public sealed class Animation : Behaviour {
    public bool Play() {
        Debug.Log("<ANIMATION> " + name);
        // This is always true here; Unity returns false when there is no clip to play.
        return true;
    }
}

public sealed class Avatar : Object {}
public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
public enum AnimatorCullingMode { AlwaysAnimate, BasedOnRenderers }

/// <summary>
/// The animator controller that the host gives: the state that layer 0 ("Base Layer") starts in and,
/// for each trigger, the state it moves to from any state.
/// </summary>
public sealed class RuntimeAnimatorController : Object {
    internal readonly string entry;
    internal readonly Dictionary<string, string> triggers;
    public RuntimeAnimatorController(string entry, Dictionary<string, string> triggers) {
        this.entry = entry;
        this.triggers = triggers;
    }
}

public struct AnimatorStateInfo {
    public int nameHash;
}

public sealed class Animator : Behaviour {
    public RuntimeAnimatorController runtimeAnimatorController;
    public Avatar avatar;
    public bool applyRootMotion;
    public AnimatorUpdateMode updateMode;
    public AnimatorCullingMode cullingMode;
    string state;

    string current { get { return state ?? (runtimeAnimatorController == null ? string.Empty : runtimeAnimatorController.entry); } }

    public void SetTrigger(string name) {
        string to;
        if (runtimeAnimatorController != null && runtimeAnimatorController.triggers.TryGetValue(name, out to)) {
            // The state changes at once; in Unity a trigger takes effect when the animator next
            // updates, and stays set until a transition uses it.
            state = to;
            Debug.Log("<ANIMATOR> " + this.name + " " + name + " -> " + to);
        }
    }

    /// <summary>
    /// The layer index is ignored, so every layer reports the base layer's state; Unity gives each
    /// layer its own.
    /// </summary>
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { nameHash = StringToHash("Base Layer." + current) }; }
    /// <summary>
    /// Transitions are instant here, so this is always false; Unity reports true while a transition
    /// blends.
    /// </summary>
    public bool IsInTransition(int layerIndex) { return false; }

    /// <summary>The CRC-32 of the name, as Unity hashes state names.</summary>
    public static int StringToHash(string name) {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in Encoding.UTF8.GetBytes(name)) {
            crc ^= b;
            for (int k = 0; k < 8; k++) { crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
        }
        return (int)~crc;
    }
}

// ----------------------------------------------------------------- web, asset bundles, cache

/// <summary>
/// An HTTP GET through HttpClient, or a file for file:// or a path with no scheme. As in Unity,
/// it is done only once a coroutine has waited on it; its results throw before that.
/// UNITY_HOSTS ("name=127.0.0.1:PORT,...") sends a host name to another address. An http(s)
/// request fails while internetReachability is NotReachable.
/// </summary>
public sealed class WWW : IDisposable {
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    byte[] data;
    string fault;
    string cachekey;

    public readonly string url;
    public string error { get { return ready().fault; } }
    public bool isDone { get; private set; }

    public WWW(string url) { this.url = url; }

    WWW(string url, byte[] data) {
        this.url = url;
        this.data = data;
        isDone = true;
    }

    /// <summary>The engine fetches when a coroutine waits on this request.</summary>
    internal void complete() {
        if (isDone) { return; }
        isDone = true;
        try {
            data = fetch(url);
        } catch (Exception x) {
            fault = x.Message;
        }
        if (cachekey != null && fault == null) { Caching.stored[cachekey] = data; }
    }

    WWW ready() {
        if (!isDone) { throw new UnityException("WWW is still downloading: " + url); }
        return this;
    }

    byte[] fetch(string u) {
        if (u.StartsWith("http://") || u.StartsWith("https://")) {
            if (Application.internetReachability == NetworkReachability.NotReachable) { throw new Exception("no network"); }
            Uri uri = new Uri(u);
            UriBuilder target = new UriBuilder(uri);
            foreach (string pair in (Environment.GetEnvironmentVariable("UNITY_HOSTS") ?? string.Empty).Split(',')) {
                string[] kv = pair.Split('=');
                if (kv.Length == 2 && kv[0].Trim() == uri.Host) {
                    string[] hostport = kv[1].Trim().Split(':');
                    target.Host = hostport[0];
                    if (hostport.Length > 1) { target.Port = int.Parse(hostport[1]); }
                }
            }
            HttpResponseMessage response = client.GetAsync(target.Uri).GetAwaiter().GetResult();
            byte[] body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode) { fault = (int)response.StatusCode + " " + response.ReasonPhrase; }
            return body;
        }
        return File.ReadAllBytes(u.StartsWith("file://") ? u.Substring("file://".Length) : u);
    }

    public byte[] bytes { get { return ready().data ?? new byte[0]; } }
    public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

    /// <summary>A PNG's size from its header; other data gives Unity's 8x8 placeholder.</summary>
    public Texture2D texture {
        get {
            byte[] b = bytes;
            // JPEG data also gets the placeholder here, though Unity decodes it; no pixels are
            // kept.
            if (b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G') {
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            }
            return new Texture2D(8, 8);
        }
    }

    public AssetBundle assetBundle { get { return error == null && data != null ? new AssetBundle(text.Trim()) : null; } }

    public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

    public static WWW LoadFromCacheOrDownload(string url, int version) {
        string key = url + "#" + version;
        byte[] cached;
        // The cache lives in memory and Engine.reset empties it; Unity's cache is kept on disk
        // across runs.
        if (Caching.stored.TryGetValue(key, out cached)) { return new WWW(url, cached); }
        return new WWW(url) { cachekey = key };
    }

    /// <summary>
    /// This does nothing here; Unity's Dispose aborts a download that is still running and frees
    /// its data.
    /// </summary>
    public void Dispose() {}
}

public sealed class WWWForm {
    public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
    public readonly Dictionary<string, byte[]> binaries = new Dictionary<string, byte[]>();
    public void AddField(string fieldName, string value) { fields[fieldName] = value; }
    public void AddBinaryData(string fieldName, byte[] contents) { binaries[fieldName] = contents; }
}

/// <summary>Remembers each bundle loaded through WWW.LoadFromCacheOrDownload, by url and version.</summary>
public static class Caching {
    internal static readonly Dictionary<string, byte[]> stored = new Dictionary<string, byte[]>();
    public static bool ready { get { return true; } }
    public static bool IsVersionCached(string url, int version) { return stored.ContainsKey(url + "#" + version); }
    internal static void clear() { stored.Clear(); }
}

/// <summary>The bundle file names its prefab: the one the host registered under that name, else a plain object of that name.</summary>
public sealed class AssetBundle : Object {
    readonly string prefabname;
    internal AssetBundle(string prefabname) { this.prefabname = prefabname; }

    public Object mainAsset {
        get {
            GameObject go;
            if (Engine.prefabs.TryGetValue(prefabname, out go) && go) { return go; }
            return Engine.prefab(prefabname, x => {});
        }
    }

    /// <summary>
    /// This does nothing here; Unity unloads the bundle and, when the argument is true, the objects
    /// loaded from it.
    /// </summary>
    public void Unload(bool unloadAllLoadedObjects) {}
}

// ----------------------------------------------------------------- the Android bridge

/// <summary>
/// There is no JVM here: a Java class is the stand-in class of the same full name in this library,
/// if there is one; calls on any other return defaults.
/// </summary>
public class AndroidJavaObject {
    readonly object target;
    readonly Type type;

    public AndroidJavaObject(string className, params object[] args) {
        type = typeof(AndroidJavaObject).Assembly.GetType(className);
        if (type != null) { target = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null); }
    }

    public void Call(string methodName, params object[] args) { dispatch(target, methodName, args); }
    public T CallStatic<T>(string methodName, params object[] args) {
        object r = dispatch(null, methodName, args);
        return r is T ? (T)r : default(T);
    }

    object dispatch(object on, string methodName, object[] args) {
        if (type == null) { return null; }
        MethodInfo m = type.GetMethod(methodName, (on == null ? BindingFlags.Static : BindingFlags.Instance) | BindingFlags.Public | BindingFlags.NonPublic);
        return m == null ? null : m.Invoke(on, args);
    }
}

/// <summary>Java calls the proxy's methods by name, as Unity's bridge does.</summary>
public class AndroidJavaProxy {
    /// <summary>
    /// The interface name is ignored here; Unity's bridge makes a Java object that implements that
    /// interface.
    /// </summary>
    public AndroidJavaProxy(string javaInterface) {}

    public virtual AndroidJavaObject Invoke(string methodName, object[] args) {
        MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // A name with no matching method is ignored here; Unity's proxy raises an exception for
        // it.
        if (m != null) { m.Invoke(this, args); }
        return null;
    }
}

}
