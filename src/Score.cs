/*
 * Keeps the current score and high score, shows both every frame, and writes the high score to
 * PlayerPrefs under HIGH_SCORE_KEY only when Save is called.
 */
using UnityEngine;

public class Score : MonoBehaviour 
{
	const string HIGH_SCORE_KEY = "highScoreKey";
	
	public GUIText scoreGUIText;
	public GUIText highScoreGUIText;
	
	int _score;
	int _highScore;

	public int GetScore()
	{
		return( _score );
	}
	
	public int GetHighScore()
	{
		return( _highScore );
	}
	
	void Start()
	{
		// A 640-pixel-wide screen gives scale 2 against the 320 baseline, which doubles each child
		// GUIText font size, and the int cast drops fractions.
		float scale = Screen.width / UmatobiDefines.DEFAULT_SCREEN_WIDTH;
		foreach( Transform container in transform )
		{
			if( container.gameObject.GetComponent<GUIText>() != null )
			{
				int fontSize = (int)( container.gameObject.GetComponent<GUIText>().fontSize * scale );
				container.gameObject.GetComponent<GUIText>().fontSize = fontSize;
			}
		}
		
		Init();
	}
	
	void Update()
	{
		if( _highScore < _score )
		{
			_highScore = _score;
		}


		scoreGUIText.text = _score.ToString();
		highScoreGUIText.text = _highScore.ToString();
	}
	
	public void Init()
	{
		_score = 0;
		// Reloads the saved high score, which discards any higher value that was not saved.
		_highScore = PlayerPrefs.GetInt( HIGH_SCORE_KEY, 0 );
	}
	
	public void AddScore( int point )
	{
		_score = _score + point;
	}
	
	public void Save()
	{
		PlayerPrefs.SetInt( HIGH_SCORE_KEY, _highScore );
		PlayerPrefs.Save();
	}
}
