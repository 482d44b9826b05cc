#define VERBOSE
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

namespace norletia.unity.x
{
/// <summary>
/// Base for per-state prefabs. It asks the parent Play to move on, then removes itself.
/// </summary>
public class PlayState : MonoBehaviour
{
	public void invoke(Play.State playstate)
	{
        _invoke (playstate, true);
	}
	
	public void invoke(Play.State playstate, bool destroy)
	{
        _invoke (playstate, destroy);
	}

	void _invoke(Play.State playstate, bool destroy)
	{
		this.StartCoroutine (coInvoke (playstate, destroy));
	}

	IEnumerator coInvoke(Play.State playstate, bool destroy)
	{
		yield return new WaitForSeconds (0.1F);

		// Nothing happens unless this object is parented under a Play; otherwise the object stays
		// alive.
		Play play = transform.parent == null ? null : transform.parent.GetComponent (typeof(Play)) as Play;
		if (play != null)
		{
			play.invoke (playstate);
			// Unless destroy is false, the object is destroyed after the trigger is requested,
			// with a 0.1 s delay.
			if (destroy)
			{
				GameObject.Destroy (this.gameObject, 0.1F);
			}
		}
	}
}
}
