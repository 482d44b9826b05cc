/*
 * Base for network services: it decides whether to work offline, builds base URLs and reports
 * results to a Callback. checknetworking turns offline on when the internet is unreachable, or
 * when restrictToWIFI is set and the connection is not via local area network; this method never
 * turns it back off. When offline, url points at a folder under StreamingAssets instead of an http
 * or https host.
 */
#define VERBOSE
using System;

using UnityEngine;

namespace norletia.unity.x
{
public class Service : MonoBehaviour
{
    public interface Callback
    {
        void onCompleted (Service service, string json);
        void onFailed (Service service);
    }
    
	public bool restrictToWIFI;
	public bool offline;
	
	static public string canonical(string url)
	{
        return _canonical(url);
	}
	
	protected void checknetworking()
	{
		if (offline == false)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				offline = true; // No network
			}
			else if (restrictToWIFI == true)
			{
				if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
				{
					offline = true; // Reachable but not via WIFI
				}
			}
		}
	}

	protected void callback(Service.Callback callback, string json, bool success)
	{
        // A null callback is ignored, so fire-and-forget requests are allowed.
        if (callback == null)
        {
            return;
        }
        if (success == true)
        {
            callback.onCompleted (this, json);
        }
        else
        {
        	callback.onFailed (this);
        }
	}
	
    protected string platform()
    {
        string platform = "standalone";
        if (Application.platform == RuntimePlatform.Android)
    		platform = "android";
		return platform;
    }
    protected string url(string host)
    {
		string url = string.Empty;

		if (offline == true)
		{
			// Example: host "data.example" becomes "<streamingAssetsPath>/data.example".
			url = Application.streamingAssetsPath + "/" + host;
		}
		else
		{
			if (SSL == true)
			{
				url = "https://" + host;
			}
			else
			{
				url = "http://" + host;
			}
		}
		
		return url;
    }

	/// <summary>
	/// Chooses https over http in url; it is not consulted when offline.
	/// </summary>
	public bool SSL;

    /// <summary>
    /// Fills in placeholders, e.g. "[streamingassets]/[platform]/a.json" becomes
    /// "&lt;streamingAssetsPath&gt;/android/a.json" on Android ("standalone" elsewhere). A null url
    /// yields an empty string through the concatenation.
    /// </summary>
    private static string _canonical(string url)
	{
		string c = string.Empty + url;
		
		string streamingassets = string.Empty;
		streamingassets = Application.streamingAssetsPath; // Path to StreamingAssets https://docs.unity3d.com/Documentation/Manual/StreamingAssets.html
		c = c.Replace("[streamingassets]", streamingassets);
		
		string platform = "standalone";
		if (Application.platform == RuntimePlatform.Android)
			platform = "android";
		c = c.Replace("[platform]", platform);
		
		return c;
	}
}
}
