/*
 * At Start, and on every OnChangeLanguage event, this object's guiTexture shows the texture
 * resource named by localizedKey.
 */
using UnityEngine;

public class LocalizedGUITexture : MonoBehaviour
{
	public string localizedKey = "INSERT_KEY_HERE";
	
	void Start ()
	{
		LanguageManager lang = LanguageManager.Instance;
		
		lang.OnChangeLanguage += OnChangeLanguage;
		
		OnChangeLanguage( lang );
	}
	
	void OnChangeLanguage( LanguageManager thisLanguageManager )
	{
		// This gives null when no resource with this name loads as a Texture2D.
		guiTexture.texture = LanguageManager.Instance.GetTexture( localizedKey );
	}
}
