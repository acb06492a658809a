/*
 * Holds per-character tables indexed by character number 0 to 6: names, special-ability labels,
 * jump and speed values, and prices. The numeric arrays are filled at construction. name and
 * special stay null until Init reads their text from LanguageManager.
 */
using UnityEngine;

public class CharacterStatus {
	
	//文字列
	public string[] name;
	public string[] special;
	
	//ステータス変動値
	public int[] jumpPower = new int[]{10, 4, 7, 1, 7, 0, 0};
	public int[] speed = new int[]{5, 10, 7, 2, 7, 6, 10};
	
	//値段
	public int[] price = new int[]{0, 1, 50, 100, 500, 1000, 3000};
	
	public void Init(){
		name = new string[]{
			LanguageManager.Instance.GetTextValue("Player0"),
			LanguageManager.Instance.GetTextValue("Player1"),
			LanguageManager.Instance.GetTextValue("Player2"),
			LanguageManager.Instance.GetTextValue("Player3"),
			LanguageManager.Instance.GetTextValue("Player4"),
			LanguageManager.Instance.GetTextValue("Player5"),
			LanguageManager.Instance.GetTextValue("Player6")
		};
		
		// Characters 0 and 1 get a literal dash instead of localized text.
		special = new string[]{
			"-",
			"-",
			LanguageManager.Instance.GetTextValue("Special2"),
			LanguageManager.Instance.GetTextValue("Special3"),
			LanguageManager.Instance.GetTextValue("Special4"),
			LanguageManager.Instance.GetTextValue("Special5"),
			LanguageManager.Instance.GetTextValue("Special6")
		};
	}
}
