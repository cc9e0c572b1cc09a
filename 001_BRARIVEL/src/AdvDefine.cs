using UnityEngine;

//===========================================================================
// アドベンチャーシーン用定義
//===========================================================================
static public class AdvDefine
{
	// フェードカラーの定義
	public static readonly Color[] cFadeColor = { Color.black, Color.white };
}
