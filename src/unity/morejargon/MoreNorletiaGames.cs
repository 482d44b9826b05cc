/*
 * Parses the games response into an array of NorletiaGame records. The counts and the entry array
 * are nested under a top-level games object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace norletia.unity.morejargon {
	public class MoreNorletiaGames {

		// the bundleid is our current game. So we exclude ourselves in the
		// morefromNorletia view.
		public static readonly string BUNDLE = "com.norletia.dropkick";

		public int totalgames;
		public int numgames;
		public NorletiaGame[] games;
		
		public MoreNorletiaGames () {
		}
		
		public static MoreNorletiaGames parse(JSONObject jsonobject){

			MoreNorletiaGames o = new MoreNorletiaGames();
			
			try {
				JSONObject moregames = jsonobject.GetField("games");
				
				o.totalgames = (int)moregames.GetField("totalgames").n;
				o.numgames = (int)moregames.GetField("numgames").n;
				
				JSONObject gamesjson = moregames.GetField("games");
				List<NorletiaGame> mlist = new List<NorletiaGame>();
				foreach (JSONObject json in gamesjson.list) {
					NorletiaGame game = NorletiaGame.parse(json);
					// Entries whose bundle id equals BUNDLE are dropped, so games can hold fewer
					// entries than numgames reports.
					if (!BUNDLE.Equals(game.bundleid)){
						mlist.Add(game);
					}
				}
				
				o.games = mlist.ToArray();
			}
			catch (UnityException x){
				Debug.Log(x);
			}
			
			return o;
		}
	}
}
