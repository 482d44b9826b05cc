/*
 * Wraps a Java banner-ad object reached over JNI. The constructor builds it from the key, the test
 * flag, the position and a listener adapter, and each method forwards one call by name to the Java
 * side.
 */
using UnityEngine;
using norletia.unity.x;

// Java interface for Amazon Ads.
// Requires a fully setup Unity Android project.

namespace norletia.unity.amazonads
{
	public class AmazonBanner
	{
		public static int BANNER_TOP = 0;
		public static int BANNER_BOTTOM = 1;
		
		/// <summary>
		/// AdManager sets this to its GameObject's name before it builds a banner; nothing in this
		/// class reads it.
		/// </summary>
		public static string delegateGameObj;


		private readonly IAmazonAdListener listener;
		private readonly AndroidJavaObject ad;
		
		public AmazonBanner(string appkey, bool testing, int position, IAmazonAdListener _listener)
		{
			
		listener = _listener;
		ad = new AndroidJavaObject(ClassNames.AmazonBanner, appkey, testing, position, new AmazonAdListener(_listener));
		}
		
		public void Create()
		{
			ad.Call("create");	
		}
		
		public void Load()
		{
			ad.Call("load");	
		}
		
		public void Show()
		{
			ad.Call("show");	
		}
		
		public void Hide()
		{
			ad.Call("hide");	
		}
		
		public void Destroy()
		{
			ad.Call("destroy");	
		}
	}
}
