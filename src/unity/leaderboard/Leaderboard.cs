/*
 * Fetches leaderboard data from a web service, parses the JSON into boards of leaders, and fills a
 * fixed set of on-screen entries. LeaderboardView opens the dialog and shows an all-time or recent
 * view. For a single level it reuses a cached board or starts a coroutine request. For level ALL
 * it requests levels 1, 2 and 3 one after another and splits the entries into three equal groups.
 * Closing the dialog drops every cached board, so the next opening refetches unless a board was
 * handed over through the model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using norletia.unity.game;

namespace norletia.unity.leaderboard {
    public class BoardEntry : MonoBehaviour {
		public TextMesh entryname;
		public TextMesh entryscore;
		
		/// <summary>
		/// A null leader blanks both texts; names over 20 characters are cut to 20 and given an
		/// ellipsis, so a shown name is at most 23 characters.
		/// </summary>
		public void setLeader(Leader leader) {
			if(leader != null) {
				string name = leader.name;
				if(name != null && name.Length > 20) {
					name = name.Substring(0,20);
					name += "...";
				}
				entryname.text = name;
				entryscore.text = string.Empty + leader.highscore;
			} else {
				entryname.text = string.Empty;
				entryscore.text = string.Empty;
			}
		}
	}
	
	public class Leader {
		public int rank;
		public int level;
		public string name;
		public int highscore;
		public string timestamp;
		public string comment;
		
		public Leader() {
			
		}
		
		public static Leader parse(JSONObject jsonobject) {
			Leader leader = new Leader();
			// Fields are read in order; if reading one fails, the exception is logged, the fields
			// read so far stay set and the rest keep their defaults.
			try {
				leader.rank = (int)jsonobject.GetField("rank").n;
				leader.level = (int)jsonobject.GetField("level").n;
				leader.name = jsonobject.GetField("name").str;
				leader.highscore = (int)jsonobject.GetField("highscore").n;
				leader.timestamp = jsonobject.GetField("timestamp").str;
			}catch(System.Exception ue) {
				Debug.Log(ue);
			}
			return leader;
		}
	}
	
	public  class LeaderSort : IComparer<Leader> {  
        public int Compare(Leader l1, Leader l2) { 
  			// The arguments are swapped so the highest score sorts first: comparing 300 with 200
  			// returns 200.CompareTo(300), a negative value, which places 300 first.
  			return l2.highscore.CompareTo(l1.highscore); 
  		} 
  	}
	
	public class LeaderBoard {
		public int totalleaders;
		public int numleaders;
		public Leader[] leaders;
		
		public LeaderBoard() {
			
		}
		
		public static LeaderBoard parse(JSONObject jsonobject) {
			LeaderBoard board = new LeaderBoard();
			try {
				JSONObject lead_obj = jsonobject.GetField("leaders");
				// Without a top-level leaders object an empty board is returned with leaders left
				// null, which displayBoard treats as nothing to show.
				if(lead_obj == null) return board;
				board.totalleaders = (int)lead_obj.GetField("totalleaders").n;
				board.numleaders = (int)lead_obj.GetField("numleaders").n;
				JSONObject leads = lead_obj.GetField("leaders");
				List<Leader> leaderlist = new List<Leader>();
				foreach(JSONObject leaderobject in leads.list) {
					Leader lead = Leader.parse(leaderobject);
					leaderlist.Add(lead);
				}
				board.leaders = leaderlist.ToArray();
			}catch(System.Exception ue) {
				Debug.Log(ue);
			}
			return board;
		}
	}

	public class LeaderboardView : MonoBehaviour {
		public BoardEntry[] entries;
		public Model.Level level;
		public GameObject goonline;
		public GameObject DUI;
		public SpriteRenderer alltimeSR;
		public SpriteRenderer todaySR;
		public Sprite alltimeSel;
		public Sprite todaySel;
		public Sprite alltimeNor;
		public Sprite todayNor;
		private LeaderBoard leaderboard;
		private LeaderBoard todayleaderboard;
		private LeaderBoard alltimeleaderboard;
		/// <summary>
		/// Points at whichever of the two level-ALL lists matches the current view; coLeaderboard
		/// appends fetched boards to it.
		/// </summary>
		private List<LeaderBoard> allboards;
		/// <summary>
		/// Level ALL shows three levels at once, so one board per level is stored for each of the
		/// all-time and today views.
		/// </summary>
		private readonly List<LeaderBoard> allboardstoday = new List<LeaderBoard>();
		private readonly List<LeaderBoard> allboardsalltime = new List<LeaderBoard>();
		/// <summary>
		/// True selects the all-time board, false the recent one, which is fetched with a two-day
		/// window.
		/// </summary>
		private bool alltime = true;
		private norletia.unity.x.EventBus eventbus = null;
		private XService xservice = null;
		#region MonoBehaviour
		public void onLeaderboardClose() {
			_DialogClose();
		}
		public void onToggleAllTime() {
			_ToggleAllTime();
		}
		void Awake () {
	        _Awake();
		}
		void Start () {
			DUI.SetActive(false);
		}
		#endregion
		#region public methods
		public void onLeaderboard() {
			_onLeaderboard();
		}
		public void onPlayAgain() {
			_onPlayAgain();
		}
		private void _Awake() {
			eventbus = (norletia.unity.x.EventBus)
						FindObjectOfType(typeof(norletia.unity.x.EventBus));
			xservice = (XService) FindObjectOfType(typeof(XService));
		}
		#endregion
		#region private methods
		public void _onLeaderboard() {
			// Each opening resets to the all-time view at the model's current level and blanks the
			// entries before any fetch.
			alltime = true;
			level = Model.instance.level;
			clearBoard();
			setSprites();
			eventbus.fire("onFree");
			if(Application.internetReachability == NetworkReachability.NotReachable) {
				goonline.SetActive(true);
			} else {
				goonline.SetActive(false);
				fetch();
			}
			DUI.SetActive(true);
		}
		private void setSprites() {
			if(alltimeSR == null || todaySR == null) return;
			alltimeSR.sprite = alltime ? alltimeSel : alltimeNor;
			todaySR.sprite = alltime ? todayNor : todaySel;
		}
		private void fetch() {
			// With level ALL the three boards are cached; fewer than three means an incomplete
			// set, which is discarded and refetched starting from level 1.
			if(level == Model.Level.ALL) {
				allboards = alltime ? allboardsalltime : allboardstoday;
				if(allboards.Count < 3) {
					allboards.Clear();
					Dictionary<string,string> coparams = new Dictionary<string, string>();
					coparams.Add("level", "1");
					coparams.Add("max", "100");
					StartCoroutine(coLeaderboard(coparams));
					return;
				} else {
					displayBoard();
					return;
				}
			}
			// A board left in the model by score submission is used once for the all-time view,
			// then cleared so later openings fetch or use the cache.
			if(Model.instance.leaderboard != null) {
				alltime = true;
				alltimeleaderboard = Model.instance.leaderboard;
				this.leaderboard = alltimeleaderboard;
				Model.instance.leaderboard = null;
				displayBoard();
				return;
			}
			if(alltime) this.leaderboard = alltimeleaderboard; 
			else this.leaderboard = todayleaderboard;
			if(this.leaderboard == null) {
				Dictionary<string,string> coparams = new Dictionary<string, string>();
				coparams.Add("level", string.Empty + (int)level);
				coparams.Add("max", "100");
				StartCoroutine(coLeaderboard(coparams));
				return;
			}
			displayBoard();
		}
		private void _ToggleAllTime() {
			// When offline, the toggle leaves the view mode unchanged, shows the go-online prompt
			// and blanks the entries.
			if(Application.internetReachability == NetworkReachability.NotReachable) {
				goonline.SetActive(true);
				clearBoard();
				return;
			}
			goonline.SetActive(false);
			alltime = !alltime;
			setSprites();
			fetch();
		}
		IEnumerator coLeaderboard(Dictionary<string,string> queryparams) {
			eventbus.fire("onBusy");
			this.leaderboard = null;
        	string api = alltime ? "leaders" : "recent";
        	string service = xservice.service(false) + 
				"/leaderboard/v1/" + api + "?leaderboard=dropkickleaderboard";
			foreach(string key in queryparams.Keys) service += "&" + key + "=" + queryparams[key];
			// The recent view limits results to the last two days.
			if(!alltime)
				service += "&days=2";
			WWW www = new WWW(service);
			yield return www;
			if(string.IsNullOrEmpty(www.error)) {
				string json = www.text;
				try {
	                JSONObject jsonobject = new JSONObject(json, -2, false, false);
				    this.leaderboard = LeaderBoard.parse(jsonobject);
				} catch(UnityException u) {
					Debug.Log(u);
					// On a parse failure or network error the coroutine ends, firing "onFree".
					eventbus.fire("onFree");
					yield break;
				}
            } else {
				eventbus.fire("onFree");
				yield break;
            }
			// For level ALL, each finished request adds its board and starts the next level's
			// request until three boards exist; with one board stored, the next request asks for
			// level 2. The display and onFree come only after the third board arrives.
			if(level == Model.Level.ALL) {
				allboards.Add(this.leaderboard);
				if(allboards.Count == 3) {
					displayBoard();
					eventbus.fire("onFree");
				} else {
					Dictionary<string,string> coparams = new Dictionary<string, string>();
					coparams.Add("level", string.Empty + (allboards.Count + 1));
					coparams.Add("max", "100");
					StartCoroutine(coLeaderboard(coparams));
				}
			} else {
				if(alltime) alltimeleaderboard = this.leaderboard;
				else todayleaderboard = this.leaderboard;
				displayBoard();
				eventbus.fire("onFree");
			}
		}
		private void displayBoard() {
			clearBoard();
			List<BoardEntry> bes = new List<BoardEntry>();
			if(level == Model.Level.ALL) {
				// The entries are split into three equal groups for easy, medium and hard; with 30
				// entries each group gets 10, and any remainder left by the division stays unused.
				int counter = entries.Length/3;
				int index = 0;
				for(int i=index; i<(index+counter); i++) 
					bes.Add(entries[i]);
				index += bes.Count;
				this.leaderboard = allboards[0];
				displayBoard(bes, Model.Level.EASY);
				bes.Clear();
				for(int i=index; i<(index+counter); i++) 
					bes.Add(entries[i]);
				index += bes.Count;
				this.leaderboard = allboards[1];
				displayBoard(bes, Model.Level.MEDIUM);
				bes.Clear();
				for(int i=index; i<(index+counter); i++) 
					bes.Add(entries[i]);
				this.leaderboard = allboards[2];
				displayBoard(bes, Model.Level.HARD);
			} else {
				bes.AddRange(entries);
				displayBoard(bes, level);
			}
		}
		private void displayBoard(List<BoardEntry> boardentries, Model.Level boardlevel) {
			if(this.leaderboard == null || this.leaderboard.leaders == null) return;
			int index = 0;
			foreach(Leader leader in this.leaderboard.leaders) {
				// Only leaders whose level matches are placed, in board order, filling entries
				// from the first one until the group is full.
				if(leader.level == (int)boardlevel) {
					BoardEntry be = boardentries[index];
					be.setLeader(leader);
					index++;
					if(index >= boardentries.Count) break;
				}
			}
		}
		private void clearBoard() {
			foreach(BoardEntry boardentry in entries) {
				boardentry.setLeader(null);
			}
		}
		private void _onPlayAgain() {
			// Starts the round again at the same level, as Level1's reset does.
			Model.instance.levelplayedtime = 0;
			Application.LoadLevel("Level1");
		}
		/// <summary>
		/// Dropping every cached board here forces fresh data the next time the dialog opens.
		/// </summary>
		private void _DialogClose() {
			DUI.SetActive(false);
			alltimeleaderboard = null;
			todayleaderboard = null;
			allboardsalltime.Clear();
			allboardstoday.Clear();
		}
	
		#endregion
	}
}
