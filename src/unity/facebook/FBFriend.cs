/*
 * Builds a friend record from a parsed key/value dictionary by copying its id, name and nested
 * picture url; a missing key or a non-string value leaves that field null.
 */
using System.Collections.Generic;

namespace norletia.unity.facebook
{
	public class FBFriend 
	{
		public readonly string friendname;
		public readonly string friendid;
		public readonly string friendpictureurl;
		
		public FBFriend( Dictionary<string,object> dict )
		{
			object value;
				
			if ( dict.TryGetValue("id", out value) )
			{
				friendid = value as string;
			}
				
			if ( dict.TryGetValue("name", out value) )
			{
				friendname = value as string;
			}
				
			if ( dict.TryGetValue("picture", out value) )
			{
				Dictionary<string, object> pictureDict = value as Dictionary<string, object>;
				object pictureUrlObj;

				// The picture entry must itself be a dictionary holding a url key, or the url
				// stays null.
				if ( pictureDict != null && pictureDict.TryGetValue ( "url", out pictureUrlObj ) ) 
				{
					friendpictureurl = pictureUrlObj as string;
				}
			}
		}
	}
}
