/*
 * A unit record parsed from JSON: id, version, product id and object id. Any read exception is
 * logged and the fields parsed so far are kept. url is never set here, so it stays null after
 * fromJSON.
 */
using norletia.unity.x;

namespace norletia.unity.game {
	public class Unit {
		public int id;
		public int version;
		public string productid;
		public string objectid;
		public string url;
		
		public Unit () {
		}
		
		public override string ToString(){
			return "Unit<" + id + "," + version + "," + productid + "," + url + ">";
		}
		
		public static Unit fromJSON(JSONObject jsonobject){
			
			Unit o = new Unit();
			
			try {
				o.id = Util.getFieldInt (jsonobject, "id", 0);
				o.version = Util.getFieldInt (jsonobject, "version", 0);
				o.productid = Util.getFieldString (jsonobject, "productid", null);
				o.objectid = Util.getFieldString (jsonobject, "objectid", null);
				
			} catch (System.Exception x){
				DBG.m (x);
			}
			
			return o;
		}
	}
}
