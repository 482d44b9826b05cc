/*
 * Builds a page of unit records from JSON, with total and page counts and one Unit for each items
 * entry, each logged as it is parsed.
 */
using System.Collections.Generic;
using norletia.unity.x;

namespace norletia.unity.game {
	public class Units	{
		
		public int totalunits;
		public int numunits;
		public Unit[] units;
		
		public Units ()	{
		}
		
		public override string ToString(){
			
			return "Units<" + totalunits + "," + numunits + ">";
		}
		
		public static Units fromJSON(JSONObject jsonobject){
			
			Units o = new Units();
			
			// Null input leaves both counts 0 and units null instead of an empty array.
			if (jsonobject != null){
				
				o.totalunits = Util.getFieldInt (jsonobject, "totalitems", 0);
				o.numunits = Util.getFieldInt (jsonobject, "numitems", 0);
				
				List<Unit> ulist = new List<Unit>();
				JSONObject f = jsonobject.GetField("items");
				// A page without its items list gives no entries.
				if (f != null)
				foreach (JSONObject json in f.list){
				
					Unit u = Unit.fromJSON(json);
					DBG.v (u);
					ulist.Add(u);
				}
				o.units = ulist.ToArray();
				
			}
			
			return o;
		}
	}
}
