/*
 * Ends a round with a game-over message and picture, then collects a player name, submits the
 * score and offers a share. Game-over events become onGameOver and onLevelEnd events at most once
 * per round, carrying text and an image chosen by the cause. When the played count reaches 5,
 * _onNext stops scoring and opens the score dialog; otherwise it reloads Level1. Submitting sends
 * the score to the leaderboard service, stores the returned board in the model for LeaderboardView
 * and fires onLeaderboard. Sharing logs in first when needed and shares once login completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using norletia.unity;
using norletia.unity.game;
using norletia.unity.facebook;
using norletia.unity.sessionm;
using norletia.unity.boppers;

namespace norletia.unity.leaderboard {
	public class NewHighScoreView : MonoBehaviour, 
				FBManager.FBLoginListener, FBManager.FBShareListener {
		public GameObject myscoreobj;
		public GameObject DUI;
		public TextMesh usernamemesh;
		public Dialog fbfail;
		public Dialog fbsuccess;
		public GameObject prev;
		public GameObject next;
		public Sprite gameOverHole;
		public Sprite gameOverGoal;
		public Sprite gameOverReferee;
		public Sprite gameOverSoClose;
		public Sprite gameOverBound;
		#region protected declarations

		#endregion

		#region private declarations
		private TouchScreenKeyboard keyboard = null;
		private int score;
		/// <summary>
		/// Static, so the typed name outlives any single instance of this view; it is also copied
		/// into the model.
		/// </summary>
		private static string username = string.Empty;
		/// <summary>
		/// Blocks a second submission while the first request runs; it is reset each time the score
		/// view is shown.
		/// </summary>
		private bool submitting;
		private norletia.unity.x.EventBus eventbus;
		private XService xservice;
		/// <summary>
		/// Set while waiting for login, so the share runs once login completes; it also blocks
		/// repeated share taps.
		/// </summary>
		private bool pendingshare = false;
		private game.Game game = null;
		/// <summary>
		/// Set by the first game-over or by the end of play, so later game-over events in the round
		/// are ignored.
		/// </summary>
		private bool roundover = false;
		#endregion

		public void onBopperGameOver(Object o) {
			_onBopperGameOver(o);
		}
		public void onBopperBallHitBottom() {
			_onBopperBallHitBottom();
		}
		// common GUI controls
		public void onEnterName() {
			_EnterName();
		}
		public void onScoreSubmit() {
			submit();
		}
		public void onScoreShare() {
			_ScoreShare();
		}
		#region norletia.unity.facebook.FBManager.FBLoginListener
		public void FBLoginComplete() {
			_FBLoginComplete();
		}
		public void FBFriendsComplete() {
		}
		public void FBShareSuccess() {
			_FBShareSuccess();
		}
		public void FBShareFail() {
			_FBShareFail();
		}
		#endregion
		#region MonoBehaviour
		void Awake() {
			_Awake();
		}
		void Start () {
			_Start();
		}
		void Update () {
			_Update();
		}
		public void onNext() {
			_onNext();
		}
		#endregion
		private void _Awake() {
			eventbus = (norletia.unity.x.EventBus)
						FindObjectOfType(typeof(norletia.unity.x.EventBus));
			xservice = (XService) FindObjectOfType(typeof(XService));
			game = (game.Game) FindObjectOfType(typeof(game.Game));
		}
		private void _Start() {
			roundover = false;
		}
		private void _EnterName() {
			// Opens the on-screen keyboard only if none is open already, seeded with the current
			// name.
			if(usernamemesh != null && keyboard == null)
				keyboard = TouchScreenKeyboard.Open(username);
		}
		private void _Update () {
        	if(keyboard != null) {
        		if(keyboard.done) {
		        	// When done, the name is capped at 20 characters. On cancel, the last
		        	// live-edited text is kept. While typing, the text is trimmed to 20 and copied
		        	// every frame.
		        	username = keyboard.text.Length > 20 ? keyboard.text.Substring(0,20) : keyboard.text;
		        	keyboard = null;
		        	updateUserNameText();
				} else if(keyboard.wasCanceled) {
		        	keyboard = null;
		        	updateUserNameText();
				} else {
					if(keyboard.text.Length > 20) {
			          	keyboard.text = keyboard.text.Substring(0,20);
			        }
		        	username = keyboard.text;
		        	updateUserNameText();
		        }
        	} 
		}
		private void updateUserNameText() {
			if(username != null && username.Length > 20) {
	          	username = username.Substring(0,20);
				username += "...";
	        }
			Model.instance.username = username;
        	usernamemesh.text = username;
		}
		private void _onBopperGameOver(Object o) {
			if(roundover) return;
			BopperGameOver bgo = (BopperGameOver)o;
			// A NONE case is ignored without marking the round over.
			if(bgo.gameovercase != BopperGameOver.BopperGameOevrCase.NONE) {
				roundover = true;
				string text = string.Empty;
				Sprite gameoverimage = null;
				switch(bgo.gameovercase) {
				case BopperGameOver.BopperGameOevrCase.HOLE:
					text = "You fell down a hole!";
					gameoverimage = gameOverHole;
					break;
				case BopperGameOver.BopperGameOevrCase.YELLOWCARD:
					text = "Yellow card!";
					gameoverimage = gameOverReferee;
					break;
				case BopperGameOver.BopperGameOevrCase.GOAL:
					string sessionmaction = null;
					// A goal logs a level-specific action name; a level that matches none of these
					// logs nothing.
					switch(Model.instance.level) {
					case Model.Level.EASY:
						sessionmaction = "EasyGoal";
						break;
					case Model.Level.MEDIUM:
						sessionmaction = "MediumGoal";
						break;
					case Model.Level.HARD:
						sessionmaction = "HardGoal";
						break;
					default:
						break;
					}
					if(sessionmaction != null) {
						Singleton<SessionMManager>.instance.logAction(sessionmaction);
					}
					text = "GOOAAALLL!!!";
					gameoverimage = gameOverGoal;
					break;
				case BopperGameOver.BopperGameOevrCase.BOTTOM:
					text = "Oops! Out of bounds!";
					gameoverimage = gameOverBound;
					break;
				case BopperGameOver.BopperGameOevrCase.GOALIE:
					text = "So close!";
					gameoverimage = gameOverSoClose;
					try {
						// The sound plays only when an AudioSource is attached and sound is on in
						// the saved options; a failure is logged and the game-over still fires.
						game = (game.Game) FindObjectOfType(typeof(game.Game));
						AudioSource audiosource = GetComponent<AudioSource>();
						if(audiosource != null && game.xdata.data.optionsinfo.soundOn) {
							audiosource.Play();
						}
					}catch(System.Exception e) {
						norletia.unity.x.DBG.m(e);
					}
					break;
				}
				bgo.gameovertext = text;
				bgo.gameoverimage = gameoverimage;
				eventbus.fire("onGameOver", bgo);
				eventbus.fire("onLevelEnd");
			}
		}
		private IEnumerator coScore(float delay) {
			yield return new WaitForSeconds(delay);
			showEnterScoreView();
		}
		private IEnumerator coNextRun(float delay) {
			yield return new WaitForSeconds(delay);
			_onNext();
		}
		private void showEnterScoreView() {
			submitting = false;
			score = 0;
			// The score that is shown and submitted is read from the shared data at this moment;
			// it stays 0 if that data is missing.
			if(game.xdata != null) score = game.xdata.data.player.score;
			// The analytics name stays EASY for any level other than MEDIUM and HARD.
			string analyticsactionname = "EASY";
			switch(Model.instance.level) {
			case Model.Level.MEDIUM:
				analyticsactionname = "MEDIUM";
				break;
			case Model.Level.HARD:
				analyticsactionname = "HARD";
				break;
			default:
				break;
			}
			Singleton<AnalyticsManager>.instance.score(
				analyticsactionname, score);
			
			myscoreobj.SetActive(true);
			TextMesh myscore = myscoreobj.GetComponent<TextMesh>();
			if(myscore != null) myscore.text = string.Empty + score;
			username = Model.instance.username;
			// An empty saved name shows a prompt instead.
			usernamemesh.text = username.Length > 0 ? username : "Enter Your Name";
			eventbus.fire("onFree");
			DUI.SetActive(true);
		}
		private void _onNext() {
			// Exactly 5 plays ends the round: scoring stops, onLevelEnd fires and the score view
			// opens. Any other count reloads Level1.
			if(Model.instance.levelplayedtime == 5) {
				game.stopbopperpoints = true;
				roundover = true;
				eventbus.fire("onLevelEnd");
				showEnterScoreView();
			} else {
				Application.LoadLevel("Level1");
			}
		}
		private void _onBopperBallHitBottom() {
			eventbus.fire("onBopperGameOver", new BopperGameOver(BopperGameOver.BopperGameOevrCase.BOTTOM));
		}
		private void submit() {
			if(submitting) return;
			submitting = true;
			
			Dictionary<string,string> leaderparams = new Dictionary<string,string>();
			leaderparams.Add("name", username);
			leaderparams.Add("highscore", string.Empty + score);
			leaderparams.Add("level", string.Empty + (int)Model.instance.level);
			leaderparams.Add("max", "100");
			
			eventbus.fire("onBusy");
			StartCoroutine(coLeaderboard(leaderparams));
		}
		IEnumerator coLeaderboard(Dictionary<string,string> leaderparams) {
        	string api = "place";
        	// Without a name, or with a score of zero or less, the request only fetches the
        	// leaders instead of placing a score.
        	if(username == null || username.Length == 0 || score <= 0) {
        		api = "leaders";
        	}
        	string service = xservice.service(false) + 
				"/leaderboard/v1/" + api + "?leaderboard=dropkickleaderboard";
			// Each value is URL-escaped, and a null value is sent as empty.
			foreach(string key in leaderparams.Keys) service += "&" + key + "=" + WWW.EscapeURL(leaderparams[key] ?? string.Empty);
			WWW www = new WWW(service);
			yield return www;
			eventbus.fire("onFree");
			LeaderBoard leaderboard = null;
			if(string.IsNullOrEmpty(www.error)) {
				string json = www.text;
				try {
					JSONObject jsonobject = new JSONObject
						(json, -2, false, false);
					leaderboard = LeaderBoard.parse(jsonobject);
				}catch(UnityException u) {
					Debug.Log(u);
				}
			}
			// The board is stored even when it is null after a failure; LeaderboardView then falls
			// back to fetching.
			Model.instance.leaderboard = leaderboard;
			DUI.SetActive(false);
			Singleton<SessionMManager>.instance.score(Model.instance.level, score);
			eventbus.fire("onLeaderboard");
		}
		private void _ScoreShare() {
			if(pendingshare) return;
			
			if(!FBManager.instance.IsLoggedIn()) {
				pendingshare = true;
				eventbus.fire("onBusy");
				FBManager.instance.Login(this, false);
			} else {
				share();
			}
		}
		private void share() {
			pendingshare = false;
			FBShare fbshare = new FBShare();
			// The share text uses the score captured when the score view opened.
			fbshare.shareheader = "I got a score of " + score + " in Drop Kick!";
			fbshare.sharecaption = string.Empty;
			fbshare.sharelink = "http://www.games.example/website/dropkick/";
			FBManager.instance.Share(fbshare, this);
		}
		private void _FBLoginComplete() {
			// The share goes ahead only if login succeeded and a share was waiting; anything else
			// is reported as a failure, and a later tap may share again.
			if(FB.IsLoggedIn && pendingshare) {
				share();
			} else {
				pendingshare = false;
				_FBShareFail();
			}
		}
		private void _FBShareSuccess() {
			eventbus.fire("onFree");
			Singleton<SessionMManager>.instance.logAction("ShareScore");
			if(fbsuccess != null) fbsuccess.DialogOpen();
		}
		private void _FBShareFail() {
			eventbus.fire("onFree");
			if(fbfail != null) fbfail.DialogOpen();
		}
	}
}
