/*
 * Holds the library version string and a static helper that writes Unity Application properties to
 * the console.
 */
using UnityEngine;

namespace norletia.unity.x {
	public class X {

		public const string VERSION = "1.003";

		/// <summary>
		/// The private constructor keeps X from being instantiated, so its members are only
		/// reachable statically.
		/// </summary>
		private X() {}

		public static void info() {
			_info();
		}

		/// <summary>
		/// Each property gets its own Debug.Log line as "name: value", so every value shows up as a
		/// separate console entry. For example, "platform: " is followed by the runtime platform.
		/// </summary>
		private static void _info() {
			Debug.Log("absoluteURL: "+Application.absoluteURL);
			Debug.Log("backgroundLoadingPriority: "+Application.backgroundLoadingPriority);
			Debug.Log("dataPath: "+Application.dataPath);
			Debug.Log("genuine: "+Application.genuine);
			Debug.Log("internetReachability: "+Application.internetReachability);
			Debug.Log("isEditor: "+Application.isEditor);
			Debug.Log("levelCount: "+Application.levelCount);
			Debug.Log("loadedLevel: "+Application.loadedLevel);
			Debug.Log("loadedLevelName: "+Application.loadedLevelName);
			Debug.Log("persistentDataPath: "+Application.persistentDataPath);
			Debug.Log("platform: "+Application.platform);
			Debug.Log("runInBackground: "+Application.runInBackground);
			Debug.Log("streamingAssetsPath: "+Application.streamingAssetsPath);
			Debug.Log("systemLanguage: "+Application.systemLanguage);
			Debug.Log("targetFrameRate: "+Application.targetFrameRate);
			Debug.Log("temporaryCachePath: "+Application.temporaryCachePath);
			Debug.Log("unityVersion: "+Application.unityVersion);
			Debug.Log("webSecurityEnabled: "+Application.webSecurityEnabled);
			Debug.Log("webSecurityHostUrl: "+Application.webSecurityHostUrl);
		}
	}
}
