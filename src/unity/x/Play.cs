/*
 * Drives the play sequence from an Animator-backed StateMachine: each Play.State name is used as
 * an Animator trigger, and when the animator settles in a new state the matching prefab is
 * instantiated as a child of this object. Spawned objects request the next trigger through
 * PlayState.invoke, which finds this Play as their parent. Start spawns the idle prefab itself
 * because the state machine never reports the state it starts in.
 */
#define VERBOSE
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using UnityEngine;

namespace norletia.unity.x
{
public class Play : MonoBehaviour, StateMachine.Listener
{
	public enum State
	{
	    playIdle,
		playFetch,
		playReady,
		playPlay,
 		playDeliberate,
 		playVerdict,
 		playOver,
	}
	public StateMachine stateMachine;
    public GameObject playIdle;
    public GameObject playFetch;
    public GameObject playReady;
    public GameObject playPlay;
    public GameObject playDeliberate;
    public GameObject playVerdict;
    public GameObject playOver;

    /// <summary>
    /// Keys are hashes of the full "Base Layer.&lt;Name&gt;" paths, the same values StateMachine
    /// reports; a state with no entry spawns nothing.
    /// </summary>
    readonly Dictionary<int, GameObject> statemap = new Dictionary<int, GameObject>();
	
    void Awake ()
	{
        _Awake();
    }
	
	void Start ()
	{
	    _Start();
	}

	// from StateMachine.Listener
	public void onNewState(int state)
	{
	    _onNewState(state);
	}
	public void invoke(Play.State playstate)
	{
        _invoke(playstate);
	}
	public void onNetworkError()
	{
	    _onNetworkError();
	}

	void _Awake ()
	{
        statemap.Add(Animator.StringToHash("Base Layer.PlayIdle"), playIdle);
        statemap.Add(Animator.StringToHash("Base Layer.PlayFetch"), playFetch);
        statemap.Add(Animator.StringToHash("Base Layer.PlayReady"), playReady);
        statemap.Add(Animator.StringToHash("Base Layer.PlayPlay"), playPlay);
        statemap.Add(Animator.StringToHash("Base Layer.PlayDeliberate"), playDeliberate);
        statemap.Add(Animator.StringToHash("Base Layer.PlayVerdict"), playVerdict);
        statemap.Add(Animator.StringToHash("Base Layer.PlayOver"), playOver);

        stateMachine.setListener(this);
    }

	void _Start ()
	{
	    this._onNewState(Animator.StringToHash("Base Layer.PlayIdle"));
	}

    void _invoke(Play.State playstate)
	{
        // The enum name, for example "playFetch", is used as the trigger, so the Animator's
        // triggers must be spelled exactly like the enum members.
        string state = playstate.ToString();
        stateMachine.requestState(state);
	}
	
	void _onNetworkError()
	{
        Application.LoadLevel("NetworkError");
	}

	void _onNewState(int state)
	{
        GameObject go;
        if (statemap.TryGetValue(state, out go))
        {
		    GameObject o = Instantiate(go, Vector3.zero, Quaternion.identity) as GameObject;
		    // Parenting under this object is what lets PlayState.coInvoke find this Play; an
		    // unparented state could never advance the sequence.
		    o.transform.parent = this.transform;
        }
	}
}
}
