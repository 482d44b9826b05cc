/*
 * One friend slot of the dialog: it shows the name, loads the picture from its URL in a coroutine
 * and acts as a button. Pressing enlarges it by 5 percent on each axis; releasing while still
 * pressed selects the friend through the dialog, and leaving the object cancels the press. Both
 * scales are taken from the object's scale at Start.
 */
using UnityEngine;
using System.Collections; 
using norletia.unity.x;

namespace norletia.unity.facebook
{
	public class FBFriendDialogEntry : MonoBehaviour
	{
	

		public GameObject friendavatar;
	
		public TextMesh friendname;
		


		private FBFriend friend;
		
		private FBFriendDialog dialog;

		private Vector3 normalscalevector;
		
		private Vector3 hilitescalevector;
	
		private bool hilited;

		private float sx = 1.05f;
		
		private float sy = 1.05f;

		private float sz = 1.05f;


		public void setFriend(FBFriend _friend, FBFriendDialog _dialog) {
			dialog = _dialog;
			
			friend = _friend;
			friendname.text = friend.friendname;
							
			if (friend.friendpictureurl != null)
			 	StartCoroutine(fetchPicture(friend.friendpictureurl));
		}

		void Start() {
			_Start();
		}
	
		void OnMouseDown() {		
			_OnMouseDown();
		}
	
		void OnMouseUp() {
			_OnMouseUp ();
		}

		void OnMouseExit() {
			_OnMouseExit ();
		}

		
		IEnumerator fetchPicture(string url){

			WWW www = new WWW(url);
			yield return www;

		    // The downloaded texture is applied only when the avatar has a renderer with a
		    // material; the request is disposed either way.
		    if (friendavatar.renderer != null && friendavatar.renderer.material != null)
			     	friendavatar.renderer.material.mainTexture = www.texture;
			www.Dispose();

		}
	
		void _Start() {
			normalscalevector = transform.localScale;
			hilitescalevector = new Vector3(normalscalevector.x * sx, normalscalevector.y * sy, normalscalevector.z * sz);
		}

		void _OnMouseDown() {
			transform.localScale = hilitescalevector;
			hilited = true;
		}
	
		void _OnMouseUp() {
			if (hilited) {
				_invoke();
			}

			transform.localScale = normalscalevector;
			hilited = false;
		}

		void _OnMouseExit() {
			transform.localScale = normalscalevector;
			hilited = false;
		}
		
		void _invoke() {
			if (dialog != null && friend != null) {
				dialog.selectFriend(friend);
			}
		}
	}
}
