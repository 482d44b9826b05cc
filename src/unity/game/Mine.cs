/*
 * Holds one mine record and builds it from a JSON object. The id and version are read as integers
 * defaulting to 0, and productid and objectid as strings defaulting to null.
 */
using UnityEngine;
using norletia.unity.x;

namespace norletia.unity.game {
    public class Mine {
        #region public declarations
        public int id;
        public int version;
        public string productid;
        public string objectid;
        public string url;
        #endregion
        #region protected declarations
        #endregion
        #region private declarations
        #endregion
        #region constructor
        public Mine() {
        }
        #endregion
        #region public methods
        public override string ToString() {
            return "Mine<" + id + "," + version + "," + productid + "," + url + ">";
        }
        public static Mine fromJSON(JSONObject jsonobject) {
            Mine mine = new Mine();
            // Any exception is logged and the partly filled mine is still returned, so fields read
            // before the failure keep their values.
            try {
                mine.id = Util.getFieldInt(jsonobject, "id", 0);
                mine.version = Util.getFieldInt(jsonobject, "version", 0);
                mine.productid = Util.getFieldString(jsonobject, "productid", null);
                mine.objectid = Util.getFieldString(jsonobject, "objectid", null);
            } catch(System.Exception e) {
                DBG.m(e);
            }
            return mine;
        }
        #endregion
        #region private methods
        #endregion
    }
}
