using System.Collections.Generic;
using UnityEngine;

public enum LocalizedObjectType : int
{
	STRING = 0,
	GAME_OBJECT,
	AUDIO,
	TEXTURE,
	
	/// <summary>
	/// INVALID follows the real types, so its value equals their count, 4.
	/// </summary>
	INVALID,
}

public delegate void ChangeLanguageEventHandler( LanguageManager thisLanguage );

/// <summary>
/// The localised strings and textures, in one language: the texts from the Language text resource, a "key=text"
/// line each, and each texture from the image resource named by its key.
/// </summary>
public class LanguageManager
{
	static LanguageManager instance;
	Dictionary<string, string> texts = new Dictionary<string, string>();

	public event ChangeLanguageEventHandler OnChangeLanguage;

	public static LanguageManager Instance
	{
		get
		{
			if (instance == null) instance = new LanguageManager();
			return instance;
		}
	}

	LanguageManager()
	{
		TextAsset asset = Resources.Load("Language") as TextAsset;
		foreach (string line in asset.text.Split('\n'))
		{
			int i = line.IndexOf('=');
			if (i > 0) texts[line.Substring(0, i)] = line.Substring(i + 1).TrimEnd('\r');
		}
	}

	public string GetTextValue(string key)
	{
		return texts[key];
	}

	public Texture2D GetTexture(string key)
	{
		return Resources.Load(key) as Texture2D;
	}
}
