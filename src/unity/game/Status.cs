/*
 * Parses a single status string from JSON; any exception while reading is logged and leaves status
 * null. ToString is its only reader.
 */
using norletia.unity.x;

namespace norletia.unity.game {
	public class Status {		
		private string status;
		
		public Status () {
		}
		
		public override string ToString(){
			return "Status<"+status+">";
		}
		
		public static Status fromJSON(JSONObject jsonobject){
			
			Status o = new Status();
			
			try {
				o.status = Util.getFieldString(jsonobject, "status", null);
				
			} catch (System.Exception x){
				DBG.m(x);
			}
			
			return o;
		}
	}
}
