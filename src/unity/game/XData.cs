/*
 * Keeps the player's saved data in data.xml under Application.persistentDataPath. The file is
 * loaded whenever the component is enabled and saved whenever it is disabled, and load and save
 * can also be called directly. After loading, validate replaces any null player, options or level
 * section with a default instance. Callers can then read data.player, data.optionsinfo and
 * data.levelinfo without null checks, as long as data itself is not null.
 */
#define VERBOSE
using System;
using System.Xml.Serialization;

using UnityEngine;

using norletia.unity.x;

namespace norletia.unity.game
{
public class XData : MonoBehaviour
{
	[Serializable]
	public class Data
	{ 
		[Serializable]
		public class Player
		{
			public string id;
			public Rank rank = Rank.NOVICE;
			public int score;
		}

		public enum Rank
		{
			NOVICE,
			AMATUER,
			EXPERT,
		}
		
		[Serializable]
		public class OptionsInfo
		{
			public bool soundOn = true;
			public bool musicOn = true;
		}
		
		[Serializable]
		public class LevelInfo
		{
			public bool ballonright = false;
		}

        public string       title;
        public int          id;
		public Player       player;
		public OptionsInfo  optionsinfo;
		public LevelInfo    levelinfo;
    }
    
    public Data data = new Data();
	
	void OnEnable()
	{
		_OnEnable ();
	}

	void OnDisable()
	{
		_OnDisable ();
	}

	public void load()
	{
		_load ();
	}
	
	public void save()
	{
		_save ();
	}

	void _OnEnable()
	{
        this._load ();
    }

	void _OnDisable ()
	{
		this._save ();
	}

	void _load()
	{
		string path = Application.persistentDataPath + "/data.xml";
		data = DataSerializer.load(path, data);
		validate ();
	}

	void _save()
	{
		string path = Application.persistentDataPath + "/data.xml";
		DataSerializer.save<Data> (path, data);
	}
	
	void validate()
	{
		if (data != null)
		{
			if (data.player == null)
			{
				data.player = new Data.Player ();
			}
			if (data.optionsinfo == null)
			{
				data.optionsinfo = new Data.OptionsInfo ();
			}
			if (data.levelinfo == null)
			{
				data.levelinfo = new Data.LevelInfo ();
			}
		}
	}
}
}
