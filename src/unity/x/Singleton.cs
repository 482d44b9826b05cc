/*
 * Generic base whose only behaviour is logging a deprecation warning in Awake.
 */
using UnityEngine;

namespace norletia.unity.x
{
public class Singleton<T> : MonoBehaviour
{
	void Awake ()
	{
		DBG.w ("WARNING: SINGLETONS DEPRECATED - USE DEPENDENCY-INJECTION OR FIND");
	}
}
}
