/*
 * At Start, and on every OnChangeLanguage event, this object's guiText shows the localized text
 * for localizedKey.
 */
using UnityEngine;

public class LocalizedGUIText : MonoBehaviour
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
		// A key that is missing from the language file throws KeyNotFoundException from the
		// dictionary lookup.
		guiText.text = LanguageManager.Instance.GetTextValue( localizedKey );
	}
}
