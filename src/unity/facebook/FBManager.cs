/*
 * Wraps the Facebook SDK for login, friend lists and posting, as one instance kept across scenes.
 * Start initialises the SDK; Login asks for publishing permission and, when requested, fetches
 * gamer and invitable friends with two Graph API calls whose callbacks fill separate lists and
 * merge them into the combined list once both have answered. Share, Post and the screenshot posts
 * act only while logged in, and each post's result goes through onShareResult to the most recently
 * given share listener. Callers read friends through getFriends, which hands out copies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;


namespace norletia.unity.facebook
{

	public class FBManager : MonoBehaviour
	{

		/// <summary>
		/// Fixed to false, so every debug log below is skipped.
		/// </summary>
		private static readonly bool debug = false;
		/// <summary>
		/// Set by each Login; when false, a successful authorization fetches no friends.
		/// </summary>
		private bool requestfriends;

		private FBLoginListener loginlistener;	
		private FBShareListener sharelistener;


		private string loggedinuser;

		/// <summary>
		/// Both are cleared when the friend requests start and each is set when its response
		/// arrives, failed or not; checkFriends merges only once both are set.
		/// </summary>
		private bool friendscomplete;
		private bool invitablescomplete;

		private readonly List<FBFriend> friendlist = new List<FBFriend>();
		private readonly List<FBFriend> invitablefriendlist = new List<FBFriend>();
		
		private readonly List<FBFriend> allfriendlist = new List<FBFriend>();
		


		/// <summary>
		/// Pending share values: _Share overwrites them from a share's non-null fields and they are
		/// reset to empty after each feed post, so values given while logged out stay for the next
		/// share.
		/// </summary>
		private string shareheader = string.Empty;
		


		private string sharecaption = string.Empty;
		
	
		private string shareimageurl = string.Empty;
		
	

		private string shareuser = string.Empty;
		
		
		private string sharelink = string.Empty;
		
	



		/// <summary>
		/// FBLoginComplete follows every authorization; FBFriendsComplete follows only a login that
		/// requested friends, after both responses.
		/// </summary>
		public interface FBLoginListener {  
			void FBLoginComplete();
			void FBFriendsComplete();
		}

		public interface FBShareListener {  
			void FBShareSuccess();
			void FBShareFail();
		}

		public enum FriendCategory {  
			All, 	
			Gamers,
			Invitables
		}
	
		

		/// <summary>
		/// Set by the first Awake; any later copy destroys its own game object.
		/// </summary>
		public static FBManager instance = null;		






		public void Login(FBLoginListener listener, bool friends = false) {
			_Login(listener, friends);
		}
		
		public bool IsLoggedIn() {
			return FB.IsLoggedIn;
		}

		public void Logout() {
			FB.Logout();
		}

		public string UserName() {
			return loggedinuser;
		}


		/// <summary>
		/// Copies are returned so callers cannot change the stored lists; All holds gamers first,
		/// then invitables, and stays empty until both responses have arrived.
		/// </summary>
		public List<FBFriend> getFriends(FriendCategory category) {

			switch (category) {
				case FriendCategory.All: {
					return new List<FBFriend>(allfriendlist);
				}
				
				case FriendCategory.Gamers: {
					return new List<FBFriend>(friendlist);
				}
				
				case FriendCategory.Invitables: {
					return new List<FBFriend>(invitablefriendlist);
				}
				
				default: {
					return new List<FBFriend>();
				}
			}
			 
		}



		public void Share(FBShare share, FBShareListener listener) {
			_Share(share, listener);
		}
		
		
		public void Post(string _text, FBShareListener listener) {
			_Post (_text, listener);
		}
		
		public void PostScreenshot(string _text, string _filename, FBShareListener listener) {
			StartCoroutine(_PostScreenshot(_text, _filename, listener));
		}

		public void PostScreenshot(string _text, byte[] bytes, FBShareListener listener) {
			_PostScreenshot(_text, bytes, listener);
		}
		


		void Awake() { 
			_Awake (); 
		}

		void Start() {
			
			FB.Init (onInitComplete, onHideUnity, null);

		}



		
		void _Awake() {
	        
			if (instance == null)
	        {        
	                DontDestroyOnLoad(gameObject);
	                instance = this;
	        }
	        else
	        {
	            if (instance != this)
	            {
	                    Destroy(gameObject);
	            }
	        }
    	
		}

		
		void _Login(FBLoginListener listener, bool friends) {
			loginlistener = listener;
			requestfriends = friends;
			
			// Requests the publish_stream permission; onAuthorization receives the outcome.
			FB.Login("publish_stream", onAuthorization);

		}



		/// <summary>
		/// A null share does nothing; when not logged in, only the stored fields change and no
		/// listener is called.
		/// </summary>
		void _Share(FBShare share, FBShareListener listener) {

			if (share == null) {
				return;	
			}


			if (share.shareheader != null) {
				this.shareheader = share.shareheader;
			}
			
			if (share.sharecaption != null) {
				this.sharecaption = share.sharecaption;
			}
			
			if (share.shareimageurl != null) {
				this.shareimageurl = share.shareimageurl;
			}
			
			if (share.shareuser != null) {
				this.shareuser = share.shareuser;
			}

			if (share.sharelink != null) {
				this.sharelink = share.sharelink;
			}

 
			if (FB.IsLoggedIn) {
				// Only one share listener is kept, so a new share replaces the listener of any
				// earlier one still pending.
				sharelistener = listener;
				
				_Share();
			}
		}
	
		void _Share() {
			Dictionary<string, string[]> properties = new Dictionary<string, string[]>();
	        // Posts to the feed of shareuser, which the friend dialog sets to the chosen friend's
	        // id; empty strings fill the unused feed arguments.
	        FB.Feed (shareuser, sharelink, shareheader, string.Empty, sharecaption, shareimageurl, string.Empty, string.Empty, string.Empty, string.Empty, properties, onShareResult);
			
			shareuser = string.Empty;
			shareheader = string.Empty;
			sharecaption = string.Empty;
			shareimageurl = string.Empty;
			sharelink = string.Empty;
		}

		void onInitComplete() {
			if (debug) {
				Debug.Log ("FBManager.onInitComplete");
			}
		}

		void onHideUnity(bool isGameShown) {
			if (debug) {
				Debug.Log ("FBManager.onHideUnity " + isGameShown);
			}
			// Pauses game time while the SDK hides the game and restores normal speed when it
			// shows again.
			Time.timeScale = isGameShown ? 1 : 0;
		}

		void onAuthorization(FBResult result) {		
	    	if (FB.IsLoggedIn) {
				if (debug) {
					Debug.Log ("FBLogin user " + FB.UserId);
				}
				
				// Lists and flags are reset before both requests, so a repeated login rebuilds
				// them instead of appending.
				if (requestfriends) {
					friendlist.Clear();
					invitablefriendlist.Clear();
					allfriendlist.Clear();
					
					invitablescomplete = false;
					friendscomplete = false;
					
					// Each request asks for up to 100 entries with names and pictures; the two
					// callbacks may arrive in either order.
					FB.API("/me?fields=name,friends.limit(100).fields(name,picture)", Facebook.HttpMethod.GET, onFriendsResult);
					FB.API("/me?fields=name,invitable_friends.limit(100).fields(name,picture)", Facebook.HttpMethod.GET, onInvitablesResult);
				
				}
			} else {
				if (debug) {
					Debug.Log ("FBLogin cancelled");
				}
			}
				
			
			// The login listener hears completion whether or not login succeeded, and before any
			// friend responses come back.
			if (loginlistener != null) {
				loginlistener.FBLoginComplete();
			}
		}

		void onFriendsResult(FBResult result) {
			
			
			if (result.Error != null) {
				if (debug) {
					Debug.Log ("FB Friends result error: " + result.Error);
				}
				
			} else {

				if (debug) {
					Debug.Log ("FB Friends result: " + result.Text); 
				}



				// The body is read as a JSON object; the user's name, when present, also sets
				// loggedinuser.
				Dictionary<string, object> dict = Json.Deserialize(result.Text) as Dictionary<string, object> ;
				
				object name;
				if (dict.TryGetValue("name", out name)) 
				{
					loggedinuser = name as string;
				}

				object friendslist;
				if (dict.TryGetValue("friends", out friendslist)) 
				{
					Dictionary<string, object> myfriendlist = friendslist as Dictionary<string, object>;
					
					object friendsData;
					if (myfriendlist.TryGetValue("data", out friendsData))
					{
						List<object> friends = friendsData as List<object>;
						// Only object entries become friends; any other item is skipped.
						foreach (object item in friends)
						{
							Dictionary<string, object> dictionary = item as Dictionary<string, object>;
							if (dictionary != null)
							{
								FBFriend friend = new FBFriend(dictionary);
								friendlist.Add(friend);
							}
						}
					}
				} 

			}
				
			// Marked complete even after an error or a body without friends, so the merge still
			// happens.
			friendscomplete = true;
			checkFriends();
		}	
		
		void onInvitablesResult(FBResult result) {
			
			if (result.Error != null) {
				if (debug) {
					Debug.Log ("FB Invitables result error: " + result.Error);
				}
				
			} else {

				if (debug) {
					Debug.Log ("FB Invitables result: " + result.Text); 
				}
				
				
				
				Dictionary<string, object> dict = Json.Deserialize(result.Text) as Dictionary<string, object> ;
				
				object name;
				if (dict.TryGetValue("name", out name)) 
				{
					loggedinuser = name as string;
				}
				
				object friendslist;
				if (dict.TryGetValue("invitable_friends", out friendslist)) 
				{
					Dictionary<string, object> myfriendlist = friendslist as Dictionary<string, object>;
					
					object friendsData;
					if (myfriendlist.TryGetValue("data", out friendsData))
					{
						List<object> friends = friendsData as List<object>;
						foreach (object item in friends)
						{
							Dictionary<string, object> dictionary = item as Dictionary<string, object>;
							if (dictionary != null)
							{
								FBFriend friend = new FBFriend(dictionary);
								invitablefriendlist.Add(friend);
							}
						}
					}
				} 
				
			}
			
			invitablescomplete = true;
			checkFriends();
		}	

		
		/// <summary>
		/// Runs after each response but merges only on the second, appending gamers and then
		/// invitables.
		/// </summary>
		void checkFriends() {
			if (friendscomplete && invitablescomplete) {
				allfriendlist.AddRange(friendlist);
				allfriendlist.AddRange(invitablefriendlist);
				
				if (loginlistener != null) {
					loginlistener.FBFriendsComplete();
				}
			}
		}

		void onShareResult(FBResult result) {
			if (result.Error != null) {
				if (debug) {
					Debug.Log ("FB share result error: " + result.Error);
				}
				
				if (sharelistener != null) {
					sharelistener.FBShareFail();
				}
			} else
			{
				if (debug) {
					Debug.Log ("FB share result " + result.Text);
				}

				// A response without an SDK error may still carry an error field in its JSON,
				// which also counts as a failure.
				JSONObject json = new JSONObject(result.Text);
				JSONObject field = json.GetField("error");
				if (field != null) {
					if (sharelistener != null) {
						sharelistener.FBShareFail();
					}
				} else {
					if (sharelistener != null) {
						sharelistener.FBShareSuccess();
					}
				}
			}
		}
	
		/// <summary>
		/// Posts plain text to the user's own feed; nothing happens and no listener is called when
		/// logged out.
		/// </summary>
		void _Post(string _text, FBShareListener listener) {
			
			if (FB.IsLoggedIn) {
								
				sharelistener = listener;
			
			    WWWForm form = new WWWForm ();
			    form.AddField ("message", _text);
			    FB.API("me/feed", Facebook.HttpMethod.POST, onShareResult, form);
			
			}
			
		}
		
		
		/// <summary>
		/// Runs as a coroutine because the file is loaded through a file URL request; the login
		/// check happens before loading starts.
		/// </summary>
		IEnumerator _PostScreenshot(string _text, string _filename, FBShareListener listener) {
						
			if (FB.IsLoggedIn) {
						
				sharelistener = listener;

		        // The bytes are read once the file request has finished.
		        WWW www = new WWW("file://" + _filename);
		        yield return www;
			
			    WWWForm form = new WWWForm();
		        form.AddBinaryData("image", www.bytes);
		        form.AddField("caption", _text);
				
				FB.API("me/photos", Facebook.HttpMethod.POST, onShareResult, form);
				
			}
			
		}
	
	
		/// <summary>
		/// Same as the file version, but the image bytes are given directly, a link field is added,
		/// and nothing waits.
		/// </summary>
		void _PostScreenshot(string _text, byte[] bytes, FBShareListener listener) {
	 		
			if (FB.IsLoggedIn) {
						
				sharelistener = listener; 
			
			    WWWForm form = new WWWForm();
		        form.AddBinaryData("image", bytes);
		        form.AddField("caption", _text);
				
				form.AddField("link", "http://www.game.example");
				
				FB.API("me/photos", Facebook.HttpMethod.POST, onShareResult, form);
			}
			
		}


	}

}
