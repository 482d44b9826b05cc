/*
 * Base for game units worth point: Awake finds the scene's Game and EventBus, playSound plays the
 * attached AudioSource only when the saved sound option is on, and stopSound stops it regardless
 * of that option. Both do nothing when no AudioSource is attached.
 */
#define VERBOSE

using UnityEngine;

using norletia.unity.game;
using norletia.unity.x;

namespace norletia.unity.x
{
public class Unit : MonoBehaviour
{
	public int point;

	protected Game game;
    protected EventBus eventbus;

void Awake()
	{
		_Awake ();
	}
	
	protected void playSound()
	{
		_playSound ();
	}

	protected void stopSound()
	{
		_stopSound ();
	}
	
	public void onBopperGameOver()
	{
		_onBopperGameOver ();
	}

	void _Awake()
	{
		game = (Game)GameObject.FindObjectOfType (typeof(Game));
		eventbus = (EventBus)GameObject.FindObjectOfType (typeof(EventBus));
	}

	void _playSound()
	{
		XData xdata = game.xdata;
		
		if (xdata.data.optionsinfo.soundOn == true)
		{
			AudioSource source = GetComponent<AudioSource>();
			if (source != null)
			{
				source.Play ();
			}
		}
	}
	
	void _stopSound()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
		{
			source.Stop ();
		}
	}
	
	void _onBopperGameOver()
	{
	}
}
}
