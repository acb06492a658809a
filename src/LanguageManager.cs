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
