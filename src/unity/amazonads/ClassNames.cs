/*
 * Fully qualified Java class names, all in one package, used to create the ad objects over JNI.
 */
using UnityEngine;

namespace norletia.unity.amazonads
{
	class ClassNames
	{
		private const string package = "com.norletia.unity.amazonads.";
		
		public const string AmazonAdListener  = package + "AmazonAdListener";
		public const string AmazonInterstitial = package + "AmazonInterstitial";
		public const string AmazonBanner    = package + "AmazonBanner";
	}
}
