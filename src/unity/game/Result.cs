/*
 * Server result record parsed from JSON: timestamp, error code and message, server name and a
 * millisecond count. ToString packs all five for logging.
 */
using norletia.unity.x;

namespace norletia.unity.game {
	public class Result {
		public string timestamp;
		public int errorcode;
		public string errormessage;
		public string server;
		public long ms=0;
				
		public Result () {
		}
		
		public override string ToString(){
			return "Result<"+server+","+timestamp+","+errorcode+","+errormessage+","+ms+">";
		}
		
		public static Result fromJSON(JSONObject jsonobject){
			
			Result o = new Result();
			
			// Null input leaves errorcode 0, ms 0 and the three strings null.
			if (jsonobject!=null){
				o.timestamp = Util.getFieldString(jsonobject, "timestamp", null);
				o.errorcode = Util.getFieldInt(jsonobject, "errorcode", 0);
				o.errormessage = Util.getFieldString(jsonobject, "errormessage", null);
				o.server = Util.getFieldString(jsonobject, "server", null);
				o.ms = Util.getFieldLong(jsonobject, "ms", 0);
			}
			
			return o;
		}
	}
}
