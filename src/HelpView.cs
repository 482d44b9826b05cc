/*
 * Shows and hides a help panel: the panel is hidden when the scene starts, and onHelp and
 * onHelpClose switch it on and off.
 */
using UnityEngine;

public class HelpView : MonoBehaviour {
	#region public declarations
	public GameObject helpViewUI;
	#endregion
	#region protected declarations

	#endregion
	#region private declarations

	#endregion
	#region constructor
	#endregion
	#region MonoBehaviour
	void Start () {
        _Start();
	}
	#endregion
	#region public methods
	public void onHelp() {
		_onHelp();
	}
	public void onHelpClose() {
		_onHelpClose();
	}
	#endregion
	#region private methods
	private void _Start() {
		helpViewUI.SetActive(false);
	}
	private void _onHelp() {
		helpViewUI.SetActive(true);
	}
	private void _onHelpClose() {
		helpViewUI.SetActive(false);
	}
	#endregion
}
