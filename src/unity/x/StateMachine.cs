/*
 * Wraps an Animator so that triggers requested by name change state and the listener hears about
 * each new settled state. Update polls at most every 0.25 seconds, skips while layer 0 is in a
 * transition, and calls onNewState once per change of state hash. The state read in Awake counts
 * as already known and is never reported.
 */
using UnityEngine;

namespace norletia.unity.x
{
[RequireComponent(typeof(Animator))]
public class StateMachine : MonoBehaviour
{
	public interface Listener
	{
	    void onNewState (int state);
	}
	
    Listener listener = null;
	Animator animator;
	int currentstate;
	float tick;

	void Reset()
	{
		_Reset ();
	}
	
	void Awake ()
	{
        _Awake();
    }
	
	void Update ()
	{
		_Update();
	}
	
	public void requestState(string trigger)
	{
		_requestState (trigger);
	}

	public void setListener(Listener _listener)
	{
		_setListener (_listener);
	}

	void _Reset ()
	{
		animator = gameObject.GetComponent<Animator> ();
		animator.avatar = null;
		animator.applyRootMotion = false;
		animator.updateMode = AnimatorUpdateMode.Normal;
		animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
	}
	
	void _Awake()
	{
		animator = gameObject.GetComponent<Animator> ();
		currentstate = animator.GetCurrentAnimatorStateInfo(0).nameHash;
	}
	
	void _Update()
	{
		if (Time.time < tick)
		{
			return;
		}
		
		if (animator.IsInTransition(0) == false)
		{
			AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
			// With no listener, currentstate is left unchanged too, so the first change after
			// setListener is still reported.
			if ((state.nameHash != currentstate) && (listener != null))
			{
				currentstate = state.nameHash;
				listener.onNewState (currentstate);
			}
		}

		tick = Time.time + 0.25F;
	}

	void _requestState (string trigger)
	{
		animator.SetTrigger (trigger);
	}

	void _setListener(Listener _listener)
	{
		listener = _listener;
	}
}
}
