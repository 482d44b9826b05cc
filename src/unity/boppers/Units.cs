/*
 * Spawns a prefab at the origin as a child of this object.
 */
namespace norletia.unity.boppers {
	using UnityEngine;

	public class Units : MonoBehaviour {
		
		public Units() {}

		public void onAddUnit(Object o) {
			_onAddUnit(o);
		}

		private void _onAddUnit(Object o) {
			try {
				// If o is not a GameObject, clone is null, so the parent assignment throws and the
				// exception is logged.
				GameObject clone = Instantiate(o, Vector3.zero, Quaternion.identity) as GameObject;
				clone.transform.parent = this.transform;
			} catch(System.Exception e) {
				norletia.unity.x.DBG.m(e);
			}
		}
	}
}
