/*
 * Shows a level's number and hides it when the level ends. onLevelStart expects a Points object
 * and writes its value into the TextMesh. onLevelEnd deactivates the whole numberUI object.
 */
using UnityEngine;


namespace norletia.unity.boppers.units {
public class GameNumber : norletia.unity.x.Unit {
	#region INSPECTOR
	public GameObject numberUI;
	public TextMesh number;
	#endregion
	
	#region API
	public void onLevelStart(UnityEngine.Object o) {
		this._onLevelStart(o); 
	}

	public void onLevelEnd() {
		this._onLevelEnd(); 
	}
	#endregion
	
	#region IMPL
	private void _onLevelStart(Object o) {
		Points points = (Points) o;
		// Concatenating with an empty string turns the value into text, e.g. 7 shows as "7".
		number.text = string.Empty + points.value;
	}
	
	private void _onLevelEnd() {
		numberUI.SetActive(false);
	}
	#endregion
}
} // namespace norletia.unity.boppers.units
