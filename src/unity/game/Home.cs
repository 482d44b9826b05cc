/*
 * Sets up the home screen: while enabled it swaps the global Physics.gravity for its own gravity
 * and sets the model level to Level.ALL, then puts the saved gravity back when disabled. Each
 * frame it quits on Escape and shows sessionMButton only while SessionMManager reports itself
 * available. The public on* handlers quit the app, open the portal or load another scene.
 */
#define VERBOSE
using System.Xml.Serialization;

using UnityEngine;

using norletia.unity.game;
using norletia.unity.x;
using norletia.unity.sessionm;

namespace norletia.unity.game
{
[RequireComponent(typeof(Animator))]
public class Home : MonoBehaviour
{
	public GameObject sessionMButton;

    /// <summary>
    /// Holds the gravity that was in force before OnEnable so OnDisable can restore it; it has a
    /// meaningful value only after an enable.
    /// </summary>
    private Vector3 restoregravity;
        
    public Vector3 gravity = new Vector3 (0, -9.81F, 0); 
	
	void OnEnable()
	{
		_OnEnable ();
	}
	
	void OnDisable()
	{
		_OnDisable ();
	}
	
	void Start ()
	{
	    _Start();
	}
	
	void Update ()
	{
		_Update ();
	}

	public void onQuit()
	{
		_onQuit ();
	}

	public void onNetworkError()
	{
		_onNetworkError ();
	}
	
	public void onMoreFromNorletia()
	{
		_onMoreFromNorletia ();
	}

	public void onSessionMPortal()
	{
		SessionMManager.instance.showPortal (); 
	}
	
	void _OnEnable()
	{
        this.restoregravity = Physics.gravity;
        Physics.gravity = this.gravity;
		Model.instance.level = Model.Level.ALL;
	}

	void _OnDisable ()
	{
        Physics.gravity = this.restoregravity;
	}

	void _Start ()
	{
	}

	void _Update()
	{
    	if (Input.GetKeyDown (KeyCode.Escape))
    	{
    	    Application.Quit();
    	}
		
		sessionMButton.SetActive (SessionMManager.instance.available ());
	}

	void _onQuit()
	{
        Application.Quit();
	}
	
	void _onNetworkError()
	{
        Application.LoadLevel("NetworkError");
	}
	
	void _onMoreFromNorletia()
	{
        Application.LoadLevel("MFJ");
	}
}
}
