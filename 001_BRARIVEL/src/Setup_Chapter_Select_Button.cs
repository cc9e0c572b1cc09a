/*
 * Holds the data for one chapter button and the UIBase component that shows it. Init stores the
 * chapter, sends the button's click to the given callback with this instance, and shows either the
 * tokumu or the jihen child set. It then writes the chapter text into the label of whichever set
 * is visible.
 */
using System;

using UnityEngine;

/// <summary>
/// ミッション選択ボタン情報.
/// </summary>
public struct ChapterData
{
	/// <summary>
	/// チャプター番号.
	/// </summary>
	public int ChapterNumber;

	/// <summary>
	/// 特務か否か.
	/// </summary>
	public bool IsTokumu;

	/// <summary>
	/// チャプター文字列.
	/// </summary>
	public string ChapterString
	{
		get
		{
			// Chapter 0 uses the introduction text. Any other number is turned into kanji numerals
			// by Util.NumberToKanji and placed into the chapter template.
			return ChapterNumber == 0 ? Localization.Get("MISSION_INTRODUCTION") : string.Format(Localization.Get("MISSION_CHAPTER"), Util.NumberToKanji(ChapterNumber));
		}
	}
}

public class Setup_Chapter_Select_Button : UIBase
{
	#region Public propeties

	/// <summary>
	/// 当ボタンが表すミッション情報.
	/// </summary>
	public ChapterData MisiionInfo
	{ 
		get
		{
			return m_missionInfo;
		}
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Init the specified mi and didtap.
	/// </summary>
	/// <param name="mi">Mi.</param>
	/// <param name="didtap">Didtap.</param>
	public void Init(ChapterData mi, Action<Setup_Chapter_Select_Button> didtap)
	{
		m_missionInfo = mi;

		// The button is looked up under this object's own name. EventDelegate.Set replaces the
		// click handlers, so calling Init again binds only the newest callback.
		EventDelegate.Set(GetScript<UIButton>(this.name).onClick, () =>
		{
			didtap(this);
		});

		if (mi.IsTokumu)
		{
			GetScript<Transform>("jihen_set").gameObject.SetActive(false);
			GetScript<Transform>("tokumu_set").gameObject.SetActive(true);
			GetScript<UILabel>("tokumu_set/Lab_number").text = mi.ChapterString;
		}
		else
		{
			GetScript<Transform>("jihen_set").gameObject.SetActive(true);
			GetScript<Transform>("tokumu_set").gameObject.SetActive(false);
			GetScript<UILabel>("jihen_set/Lab_number").text = mi.ChapterString;
		}
	}

	/// <summary>
	/// ミッションをセットする.
	/// </summary>
	/// <param name="mi">Mi.</param>
	public void SetFrom(ChapterData mi, Action<Setup_Chapter_Select_Button> didtap)
	{
		// SetFrom behaves exactly like Init.
		Init(mi, didtap);
	}
	
	#endregion

	private ChapterData m_missionInfo;
}
