/*
 * Shared game constants: the 320 by 568 baseline screen size, the stage themes and a line
 * interval.
 */
using UnityEngine;

public static class UmatobiDefines
{
	// 画面サイズ
	public const float DEFAULT_SCREEN_WIDTH = 320.0f;	//besideの場合はこっち
	public const float DEFAULT_SCREEN_HEIGHT = 568.0f;

	// 押すボタンの横
	public enum APPEAR_POSITION_X : int
	{
		// 配置なし
		NONE = -2,
		
		// 画面左
		LEFT = -1,
		
		// 中央　バグるかもしれない
		CENTER = 0,
		
		// 画面右
		RIGHT = 1,
	}
	
	public enum STAGE_THEME : int
	{
		NONE = -1,
		GREEN = 0,
		SEA,
		VOLCANO,
		
		/// <summary>
		/// Equals the number of real themes, GREEN through VOLCANO.
		/// </summary>
		COUNT = 3,
	}
	
	// 画像生成感覚
	public const float LINE_INTERVAL = 0.4f;
}
