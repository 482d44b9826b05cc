/*
 * Plain holder for share fields; FBManager copies each non-null one before posting.
 */
using UnityEngine;



namespace norletia.unity.facebook
{
	public class FBShare
	{

		public string shareheader = string.Empty;
		
		public string sharecaption = string.Empty;
		
		public string shareimageurl = string.Empty;

		public string shareuser = string.Empty;
		
		public string sharelink = string.Empty;
	}
	


}
