/*
 * Keeps one static instance per subclass, set in Awake; persistent copies survive scene loads, and
 * any later persistent duplicate destroys itself.
 */
using UnityEngine;

namespace norletia.unity.game
{
	public class Singleton<Instance> : MonoBehaviour
		where Instance : Singleton<Instance>
	{
		public static Instance instance;
		public bool persistent = true;
		public readonly bool isSingleton = true;

		public virtual void Awake() {
			if (persistent) {
				if (!instance) {
					instance = this as Instance;
					DontDestroyOnLoad(instance.gameObject);
					Debug.Log("<SINGLETON-PERSISTENT> " + instance.gameObject.name + "<" + instance.gameObject.GetInstanceID() + ">");
				} else {
					// Destroys the duplicate's whole GameObject, not just this component.
					DestroyObject(this.gameObject);
				}
			} else {
				instance = this as Instance;
			}
		}
	}
}
