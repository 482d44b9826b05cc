/*
 * Builds a page of mine records from a JSON response, reading the total and page counts plus one
 * Mine for each entry of the items array.
 */
using System.Collections.Generic;
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.game {
	public class Mines {
		public int totalmines;
		public int nummines;
		public Mine[] mines;

		public Mines() {
		}
		
		public override string ToString(){
			return "Mines<"+totalmines+","+nummines+">";
		}
		
		public static Mines fromJSON(JSONObject jsonobject){
			
			Mines o = new Mines();
			
			// With null input the counts stay 0 and mines stays null rather than becoming an empty
			// array.
			if (jsonobject!=null){

				o.totalmines = Util.getFieldInt(jsonobject,"totalitems", 0);
				o.nummines = Util.getFieldInt(jsonobject, "numitems", 0);
				
				List<Mine> mlist = new List<Mine>();
				JSONObject f = jsonobject.GetField("items");
				// A page without its items list gives no entries.
				if (f != null)
				foreach (JSONObject json in f.list){
					Mine m = Mine.fromJSON(json);
					DBG.v(m);
					mlist.Add(m);
				}
				o.mines = mlist.ToArray();
				
			}
			
			return o;
		}
	}
}
