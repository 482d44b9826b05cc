using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace norletia.unity.x
{
	#region ####################    class JUMPData            ####################
	/// <summary> This class exposes a simple API for storing small key/value data. </summary>
	/// <remarks>
	/// This class provides a simple API for storing small data.
	/// It is for settings and preferences.
	/// It CANNOT be further customized.
	/// 
	/// USAGE:
	///		using norletia.unity.x;
	///		JUMPData.readData();
	///		cameraname = JUMPData.getData("CameraName");
	///		JUMPData.putData("CameraName", cameraname);
	///		JUMPData.writedata();
	/// </remarks>
	public class JUMPData
	{
	/// <summary>
	/// Only static members are used, so no instances are created.
	/// </summary>
	private JUMPData() {}
	private static readonly Dictionary<string,string> dictionary = new Dictionary<string,string>();
	private static readonly string JUMPDAT = "jump.dat";
	private static readonly char DELIMITER = ',';
	private static bool debug = false; 

		#region ----------------    class API                        ----------------
		/// <summary> Retrieve the JUMPData from disk. Places the data in the internal dictionary. </summary>
		public static void readData() { _readData();}
		/// <summary> Adds/updates the named key's value in the internal dictionary. </summary>
		public static void putData(string name, string value){ _putData(name, value); }
		/// <summary> Gets the value associated with the named key in the internal dictionary. </summary>
		public static String getData(string name) { return _getData(name); }
		/// <summary> Writes the internal data dictionary to disk. </summary>
		public static void writedata() { _writedata(); }
		/// <summary> Reads the internal data dictionary from disk. </summary>
		private static void _readData()
		{
			// Clearing first makes a read replace the in-memory data rather than merge into it,
			// even when the file is missing.
			dictionary.Clear();
			StreamReader stream = null;
			
			try
			{
				string filepath = Application.persistentDataPath + "/" + JUMPDAT;
				if (File.Exists(filepath))
				{
					if(debug) Debug.Log("reading: "+filepath);
					stream = new StreamReader(filepath);
					string flattenedData = stream.ReadToEnd();
					// Closed and nulled here so the finally block does not close it a second time.
					stream.Close(); stream = null;
					string[] pieces = flattenedData.Split(DELIMITER);
					foreach(string keyvalue in pieces)
					{
						if(debug) Debug.Log(keyvalue);
						string[] pair = keyvalue.Split('=');
						// Only pieces with exactly one '=' are kept. "a=1,b=2" gives {a:1, b:2},
						// but "c=x=y" or a value holding ',' splits wrongly and is skipped.
						if (pair != null && pair.Length == 2)
						{
							string key = pair[0];
							string val = pair[1];
							// Dictionary.Add throws on a key seen earlier in the file, so the
							// catch below ends the read and keeps only the pairs before the
							// duplicate.
							dictionary.Add(key, val);
						}
					}
					string flatDict = flatten(dictionary, DELIMITER);
					Debug.Log("JUMPData: { "+flatDict+" }");
				}
				else if(debug) Debug.Log("not found: "+filepath);
			}
			catch (Exception ignore)
			{
				Debug.Log(ignore);
			} 
			finally 
			{
				if(stream != null)
					stream.Close();				                                                                                                                     
			}
        }

		/// <summary> Adds/updates the named key's value in the internal dictionary. </summary>
		private static void _putData(String name, String value)
		{
			try
			{
				if(name != null)
				{
					if(dictionary.ContainsKey(name))
						dictionary[name] = value;
					else dictionary.Add(name, value);
				}
			} 
			catch (Exception ignore)
			{ 
				Debug.Log(ignore);
			}
		}

		/// <summary> Gets the value associated with the named key in the internal dictionary. </summary>
		private static String _getData(String name)
		{
			string result = null;
			try
			{
				// A null name or a missing key both return null.
				if(name != null) dictionary.TryGetValue(name, out result);
			} 
			catch (Exception ignore)
			{ 
				Debug.Log(ignore);
			}
			return result;
		}

		/// <summary>
		/// Writes the internal data dictionary to disk.
		/// </summary>
		private static void _writedata()
		{
			StreamWriter stream = null;
			try
			{
				string filepath = Application.persistentDataPath + "/" + JUMPDAT;
				if (File.Exists(filepath)) File.Delete(filepath);
				stream = new StreamWriter(filepath);
				string flattenedData = flatten(dictionary, DELIMITER);
				stream.Write(flattenedData);
				stream.Flush();
				stream.Close(); stream = null;
			}
			catch (Exception ignore)
			{ 
				Debug.Log(ignore);
			}
			finally
			{
				if(stream != null)
					stream.Close();
			}
		}

		private static String flatten(Dictionary<string,string> d, char separator)
		{
			string result = string.Empty;
			try
			{
				if(d != null) {
					foreach(String key in d.Keys) {
						string value = null;
						d.TryGetValue(key, out value);
						// The separator goes only between pairs. An empty dictionary gives "",
						// which reads back as no entries.
						if(result.Length > 0) result += separator;
						// A null value is written as "key=", so after a reload it comes back as ""
						// instead of null.
						result += key + "=" + value;
					}
				}
			}
			catch (Exception ignore)
			{ 
				Debug.Log(ignore);
			}
			return result;
		}
		#endregion ---------------------------------------------------------
	}
	#endregion #############################################################

	#region ####################    class JUMPStart           ####################
	/// <summary>
	/// This MonoBehaviour instance accesses a JUMPData file
	/// and either jumps to the specified scene level, or
	/// stays in the Unity-defined Scene 0.
	/// </summary>
	public class JUMPStart : MonoBehaviour
	{
		/// <summary> If true, loads the scene at level 1 if key "gotoLevel" is not found. </summary>
		public bool defaultToSceneOne = false;
		private void Start()
		{
			_Start();
		}
		private void _Start()
		{
			// Only UnityException leads to quitting. A FormatException from int.Parse on a
			// non-numeric "gotoLevel" leaves Start uncaught.
			try
			{
				JUMPData.readData();
				string property = JUMPData.getData("gotoLevel");
				if(property != null)
				{
					Debug.Log("JUMPStart: gotoLevel="+property);
					int levelNum = int.Parse(property);
					Application.LoadLevel(levelNum);
				}
				else 
				{
					Debug.Log("JUMPStart: defaultToSceneOne="+defaultToSceneOne);
					if(defaultToSceneOne) Application.LoadLevel(1);
				}
			}
			catch (UnityException e)
			{
				Debug.Log(e);
				Application.Quit();
			}
		}
	}
	#endregion ###########################################################
}
