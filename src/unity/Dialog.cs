/*
 * Base for dialogs that show and hide the DUI object; onDialogClose hides it just like
 * DialogClose.
 */
using UnityEngine;

namespace norletia.unity
{
	public class Dialog : MonoBehaviour
	{	
		public GameObject DUI;
		
		void Start () {
	
		}

		public virtual void DialogOpen() {
			DUI.SetActive(true);
		}

		public virtual void DialogClose() {
			DUI.SetActive(false);
		}

		public virtual void onDialogClose() {
			DUI.SetActive(false);
		}
	}
}
