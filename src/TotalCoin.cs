/*
 * Shows the public totalCoin value in scoreGUIText every frame, after Start has scaled each child
 * GUIText font size by screen width over the 320-pixel baseline.
 */
using UnityEngine;

public class TotalCoin : MonoBehaviour 
{
	public GUIText scoreGUIText;
	


	public int totalCoin;

	void Start()
	{
		float scale = Screen.width / UmatobiDefines.DEFAULT_SCREEN_WIDTH;
		foreach( Transform container in transform )
		{
			if( container.gameObject.GetComponent<GUIText>() != null )
			{
				int fontSize = (int)( container.gameObject.GetComponent<GUIText>().fontSize * scale );
				container.gameObject.GetComponent<GUIText>().fontSize = fontSize;
			}
		}

	}

	
	void Update()
	{

		scoreGUIText.text = totalCoin.ToString();
	}

}
