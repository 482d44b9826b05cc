/*
 * Static helpers for text and JSON. The getField methods read a named field from a JSONObject,
 * return the supplied default when the field is absent, and throw ArgumentException for a null
 * object or name. The string helpers return null for null input. safeHTML and safeURL make plain
 * replacements, encode64 and decode64 convert through UTF-8 and Base64, and classname gives a
 * type's full name with nested-type plus signs turned into dots.
 */
#define VERBOSE
using System;
using System.Text;
using System.Xml.Serialization;

using UnityEngine;

namespace norletia.unity.x
{
public class Util
{
    /// <summary>
    /// Private constructor, so the class is used only through its static members.
    /// </summary>
    private Util ()
	{
    }

    public static string safeHTML(string s)
    {
        return _safeHTML (s);
    }
    public static string safeURL(string u)
    {
        return _safeURL (u);
    }
    public static string encode64(string s)
    {
        return _encode64 (s);
    }
    public static string decode64(string s)
    {
        return _decode64 (s);
    }
    public static bool getFieldBool(JSONObject jsonobject, string name, bool def)
    {
        return _getFieldBool (jsonobject, name, def);
    }
    public static int getFieldInt(JSONObject jsonobject, string name, int def)
    {
        return _getFieldInt (jsonobject, name, def);
    }
    public static long getFieldLong(JSONObject jsonobject, string name, long def)
    {
        return _getFieldLong (jsonobject, name, def);
    }
    public static float getFieldFloat(JSONObject jsonobject, string name, float def)
    {
        return _getFieldFloat (jsonobject, name, def);
    }
    public static string getFieldString(JSONObject jsonobject, string name, string def)
    {
        return _getFieldString (jsonobject, name, def);
    }
    public static string classname(Type type)
    {
        return _classname (type);
    }
    
    static bool _getFieldBool(JSONObject jsonobject, string name, bool def)
    {
        if (jsonobject == null || name == null)
        {
        	throw new ArgumentException ();
        }
        // def is returned only when the field is missing; a present field replaces it.
        bool value = def;
        {
            if (jsonobject.HasField(name))
            {
                value = jsonobject.GetField(name).b;
            }
        }
        return value;
    }
    static int _getFieldInt(JSONObject jsonobject, string name, int def)
    {
        if (jsonobject == null || name == null)
        {
        	throw new ArgumentException ();
        }
        int value = def;
        {
            if (jsonobject.HasField(name))
            {
                // The number is cast to int, truncating toward zero: a field holding 3.9 yields 3,
                // and one holding -3.9 yields -3.
                value = (int)jsonobject.GetField(name).n;
            }
        }
        return value;
    }
    static long _getFieldLong(JSONObject jsonobject, string name, long def)
    {
        if (jsonobject == null || name == null)
        {
        	throw new ArgumentException ();
        }
        long value = def;
        {
            if (jsonobject.HasField(name))
            {
                // Truncates toward zero in the same way as getFieldInt.
                value = (long)jsonobject.GetField(name).n;
            }
        }
        return value;
    }
    static float _getFieldFloat(JSONObject jsonobject, string name, float def)
    {
        if (jsonobject == null || name == null)
        {
        	throw new ArgumentException ();
        }
        float value = def;
        {
            if (jsonobject.HasField(name))
            {
                value = jsonobject.GetField(name).n;
            }
        }
        return value;
    }
    static string _getFieldString(JSONObject jsonobject, string name, string def)
    {
        if (jsonobject == null || name == null)
        {
        	throw new ArgumentException ();
        }
        string value = def;
        {
            if (jsonobject.HasField(name))
            {
                value = jsonobject.GetField(name).str;
            }
        }
        return value;
    }

    static string _safeHTML(string s)
    {
		string message = null;
        if (s != null)
        {
			message = s;
			// Carriage returns are dropped first, so "a\r\nb" becomes "a<br>b" instead of keeping
			// a stray \r.
			message = message.Replace("\r", string.Empty);
			message = message.Replace("\n", "<br>");
		}
        return message;
    }
    static string _safeURL(string u)
    {
		string url = null;
        if (u != null)
        {
			url = u;
			// Only spaces are escaped: "a b" becomes "a%20b", while other reserved characters pass
			// through unchanged.
			url = url.Replace(" ", "%20");
		}
        return url;
    }
    static string _encode64 (string s)
    {
    	string encoded = null;
        if (s != null)
        {
	    	byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
			encoded = System.Convert.ToBase64String (bytes);
        }
    	return encoded;
	}
    static string _decode64 (string s)
    {
    	string decoded = null;
        if (s != null)
        {
	    	// FromBase64String throws FormatException on invalid Base64, and the exception is not
	    	// caught here.
	    	byte[] bytes = System.Convert.FromBase64String(s);
			decoded = System.Text.Encoding.UTF8.GetString (bytes);
        }
    	return decoded;
	}
    static string _classname(Type type)
    {
        if (type == null)
        {
        	throw new ArgumentException ();
        }
		// Example: the nested class Data inside XData gives "norletia.unity.game.XData.Data"
		// instead of "norletia.unity.game.XData+Data"; the empty-string prefix turns a null
		// FullName into an empty result.
		return (string.Empty + type.FullName).Replace("+", ".");
    }
}
}
