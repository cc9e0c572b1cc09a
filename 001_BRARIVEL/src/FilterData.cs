/*
 * Holds per-screen on/off flags for list filters and decides, for each kind of game data, whether
 * an entry passes them. The constructor reads the names of switched-off filters stored under the
 * screen name plus "Filter" in BRARIVELApp.LocalSortData and marks each one false. The indexer
 * changes flags, and Save writes back only the false ones. Each IsActive overload runs independent
 * checks, returning false as soon as a switched-off flag matches a property of the entry, and true
 * if none match. Because IsFlag treats any name never loaded or set as on, a screen with nothing
 * stored shows everything.
 */
using UnityEngine;
using System.Collections.Generic;
using BRARIVEL;

/// <summary>
/// フィルター設定保持クラス.
/// </summary>
public class FilterData
{
	/// <summary>
	/// Prefix of the storage key used by the constructor and Save; stays null when the
	/// parameterless constructor is used.
	/// </summary>
	private string									m_screenName;
	/// <summary>
	/// Filter name to on/off. A missing name counts as on (see IsFlag), so entries exist only for
	/// names that were loaded or set.
	/// </summary>
	private Dictionary<string, bool>			m_flags;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="screenName">スクリーンネーム.</param>
	public FilterData (string screenName)
	{
		m_screenName = screenName;
		m_flags = new Dictionary<string, bool> ();

		BRARIVELApp.LocalSortData.Load ();
		// The stored array holds only the names that were off when Save last ran, for example
		// {"SR", "保護"}, so each becomes a false entry; a null or empty array leaves every filter
		// on.
		string[] array = BRARIVELApp.LocalSortData.Get<string[]> ( screenName + "Filter" );
		if( array != null && 0 != array.Length )
		{
			foreach( string type in array )
			{
				m_flags[ type ] = false;
			}
		}
	}

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <remarks>
	/// これは使用することはないでしょう.
	/// </remarks>
	public FilterData()
	{
		// m_screenName is left null, and C# concatenates null as an empty string, so Save would
		// store under the key "Filter" alone.
		m_flags = new Dictionary<string, bool> ();
	}

	/// <summary>
	/// フラグアクセッサ.
	/// </summary>
	/// <param name="key">キー.</param>
	public bool this[ string key ]
	{
		// Reading goes through IsFlag, so an unknown name reads true; writing adds the name or
		// overwrites it.
		get { return IsFlag ( key ); }
		set { m_flags[ key ] = value; }
	}

	/// <summary>
	/// セーブ.
	/// </summary>
	public void Save()
	{
		// Only off flags are collected. A flag set back to true is dropped from the stored list,
		// which gives the same result on reload because a missing name counts as on.
		List<string> list = new List<string> ();

		foreach( string key in m_flags.Keys )
		{
			if( false == m_flags[key] )
			{
				list.Add(key);
			}
		}

		// Written under the same screen name plus "Filter" key that the constructor reads, then
		// LocalSortData.Save is called.
		BRARIVELApp.LocalSortData.Set ( m_screenName + "Filter", list.ToArray () );
		BRARIVELApp.LocalSortData.Save ();
	}

	/// <summary>
	/// データがフィルター発動可能か.
	/// </summary>
	/// <param name="data">データ.</param>
	/// <remarks>
	/// trueの場合表示
	/// falseの場合非表示
	/// </remarks>
	public bool IsActive( ItemData data )
	{
		// 素材共通フィルタ
		
		// レアリティフィルタ
		if (!IsFlag ("C") && data.Rarity.CN == 100) { return false; }
		// Item rarity is compared through Rarity.CN in steps of 100, from 100 for C up to 500 for
		// SSR. With "HC" off, an item with CN 200 is hidden, while one with CN 250 matches no
		// rarity check and passes.
		if (!IsFlag ("HC") && data.Rarity.CN == 200) { return false; }
		if (!IsFlag ("R") && data.Rarity.CN == 300) { return false; }
		if (!IsFlag ("SR") && data.Rarity.CN == 400) { return false; }
		if (!IsFlag ("SSR") && data.Rarity.CN == 500) { return false; }

		// 属性フィルタ
		if (!IsFlag ("マテリアル木"))
		{
			// Element flags apply only when the item is a MaterialData; for other item types the
			// cast yields null and they pass. Elements 1 to 5 map to 木, 火, 土, 金 and 水 in that
			// order.
			MaterialData item = data as MaterialData;
			if( null != item )
			{
				if( 1 == item.Elements )
				{
					return false;
				}
			}
		}
		if (!IsFlag ("マテリアル火"))
		{
			MaterialData item = data as MaterialData;
			if( null != item )
			{
				if( 2 == item.Elements )
				{
					return false;
				}
			}
		}
		if (!IsFlag ("マテリアル土"))
		{
			MaterialData item = data as MaterialData;
			if( null != item )
			{
				if( 3 == item.Elements )
				{
					return false;
				}
			}
		}
		if (!IsFlag ("マテリアル金"))
		{
			MaterialData item = data as MaterialData;
			if( null != item )
			{
				if( 4 == item.Elements )
				{
					return false;
				}
			}
		}
		if (!IsFlag ("マテリアル水"))
		{
			MaterialData item = data as MaterialData;
			if( null != item )
			{
				if( 5 == item.Elements )
				{
					return false;
				}
			}
		}

		// カテゴリフィルタ
		if (!IsFlag ("印章") && data.Kind == 1) { return false; }
		// Kinds 1 to 4 each have a flag (印章, 占い用触媒, その他, 素材); any other Kind passes every category
		// check.
		if (!IsFlag ("占い用触媒") && data.Kind == 2) { return false; }
		if (!IsFlag ("その他") && data.Kind == 3) { return false; }
		if (!IsFlag ("素材") && data.Kind == 4) { return false; }

		return true;
	}

	/// <summary>
	/// データがフィルター発動可能か.
	/// </summary>
	/// <param name="majin">データ.</param>
	/// <remarks>
	/// trueの場合表示
	/// falseの場合非表示
	/// </remarks>
	public bool IsActive( DemonData majin )
	{
		// 魔神共通フィルタ
		if( null == majin ) 				{ return true; }

		// レアリティフィルタ
		if (!IsFlag ("C") && majin.Rarity == 100) { return false; }
		if (!IsFlag ("HC") && majin.Rarity == 200) { return false; }
		if (!IsFlag ("R") && majin.Rarity == 300) { return false; }
		if (!IsFlag ("SR") && majin.Rarity == 400) { return false; }
		if (!IsFlag ("SSR") && majin.Rarity == 500) { return false; }
		
		// 体型フィルタ
		if (!IsFlag ("人型") && GameDefine.EMajinType.eHumanoid == majin.Type) { return false; }
		if (!IsFlag ("四足型") && GameDefine.EMajinType.e4Legged == majin.Type) { return false; }
		if (!IsFlag ("飛行型") && GameDefine.EMajinType.eWinged == majin.Type) { return false; }

		// レベルフィルタ
		if (!IsFlag ("LvMAX") && majin.Lv >= majin.LvLimit) { return false; }
		// The two level flags cover complementary cases, Lv at or above LvLimit or below it, so
		// switching both off hides every demon; the protection and evolution pairs behave the same
		// way. For example, a demon at Lv 50 with LvLimit 50 is hidden only when LvMAX is off.
		if (!IsFlag ("LvMAX以外") && majin.Lv < majin.LvLimit) { return false; }
		
		// 属性フィルタ
		if (!IsFlag ("属性・木") && 1 == majin.Elements) { return false; }
		// Demon elements run from 1 to 6, adding 6 for 無, which the item filter has no check for.
		if (!IsFlag ("属性・火") && 2 == majin.Elements) { return false; }
		if (!IsFlag ("属性・土") && 3 == majin.Elements) { return false; }
		if (!IsFlag ("属性・金") && 4 == majin.Elements) { return false; }
		if (!IsFlag ("属性・水") && 5 == majin.Elements) { return false; }
		if (!IsFlag ("属性・無") && 6 == majin.Elements) { return false; }
		
		// 覚醒フィルタ
		if (!IsFlag ("未覚醒") && 0 == majin.LimitBreakCount) { return false; }
		// A LimitBreakCount of 0 counts as not awakened and any positive count as awakened, so a
		// negative count matches neither flag.
		if (!IsFlag ("覚醒済み") && 0 < majin.LimitBreakCount) { return false; }
		
		// 保護フィルタ
		if (!IsFlag ("保護") && majin.Custody) { return false; }
		if (!IsFlag ("保護以外") && !majin.Custody ) { return false; }
		
		// 種別
		if (!IsFlag ("進化前") && !majin.IsEvolution ) { return false; }
		if (!IsFlag ("進化済み") && majin.IsEvolution ) { return false; }

		// 本体のみ
		if (!IsFlag ("本体")) { return false; }
		
		// パーツのみ
		if (!IsFlag ("右腕") && majin.HasParts(GameDefine.EMajinPart.eRightArm)) { return false; }
		// With 本体 off, every DemonData has already been hidden by the check above. The part flags
		// then hide a body that has the given part according to HasParts, so one body can be
		// hidden by any of several part flags.
		if (!IsFlag ("左腕") && majin.HasParts(GameDefine.EMajinPart.eLeftArm)) { return false; }
		if (!IsFlag ("羽") && majin.HasParts(GameDefine.EMajinPart.eWing)) { return false; }
		if (!IsFlag ("脚") && majin.HasParts(GameDefine.EMajinPart.eLeg)) { return false; }
		if (!IsFlag ("前足") && majin.HasParts(GameDefine.EMajinPart.eFrontFoot)) { return false; }
		if (!IsFlag ("後足") && majin.HasParts(GameDefine.EMajinPart.eHindFoot)) { return false; }
		
		return true;
	}

	/// <summary>
	/// データがフィルター発動可能か.
	/// </summary>
	/// <param name="majin">データ.</param>
	/// <remarks>
	/// trueの場合表示
	/// falseの場合非表示
	/// </remarks>
	public bool IsActive( DemonPartsData majin )
	{
		// 魔神(パーツ&本体)フィルタ
		if( null == majin ) 				{ return true; }
		// レアリティフィルタ
		if (!IsFlag ("C") && majin.Rarity == 100) { return false; }
		if (!IsFlag ("HC") && majin.Rarity == 200) { return false; }
		if (!IsFlag ("R") && majin.Rarity == 300) { return false; }
		if (!IsFlag ("SR") && majin.Rarity == 400) { return false; }
		if (!IsFlag ("SSR") && majin.Rarity == 500) { return false; }
		
		// パーツのみ
		if (!IsFlag ("パーツ")) { return false; }

		// With パーツ off, every DemonPartsData is hidden. Categories map as 2 右腕, 3 左腕, 4 脚, 5 前足, 6
		// 後足 and 7 羽, and any other Category passes; no type, level or element flag applies to
		// parts.
		if (!IsFlag ("右腕") && 2 == majin.Category ) { return false; }
		if (!IsFlag ("左腕") && 3 == majin.Category ) { return false; }
		if (!IsFlag ("羽") && 7 == majin.Category ) { return false; }
		if (!IsFlag ("脚") && 4 == majin.Category ) { return false; }
		if (!IsFlag ("前足") && 5 == majin.Category ) { return false; }
		if (!IsFlag ("後足") && 6 == majin.Category ) { return false; }
		
		return true;
	}

	/// <summary>
	/// データがフィルター発動可能か.
	/// </summary>
	/// <param name="data">データ.</param>
	/// <remarks>
	/// trueの場合表示
	/// falseの場合非表示
	/// </remarks>
	public bool IsActive( WeaponData data )
	{
		// 武器共通フィルタ
		
		// レアリティフィルタ
		if (!IsFlag ("C") && data.Rarity.CN == 100) { return false; }
		if (!IsFlag ("HC") && data.Rarity.CN == 200) { return false; }
		if (!IsFlag ("R") && data.Rarity.CN == 300) { return false; }
		if (!IsFlag ("SR") && data.Rarity.CN == 400) { return false; }
		if (!IsFlag ("SSR") && data.Rarity.CN == 500) { return false; }
		
		// 種別フィルタ
		if (!IsFlag ("機関銃") && 1 == data.Category ) { return false; }
		if (!IsFlag ("機関砲") && 2 == data.Category ) { return false; }
		if (!IsFlag ("火砲") && 3 == data.Category ) { return false; }
		// Category 5 is 地形兵器 and 4 is 罠. Each check returns on its own, so the order of these
		// lines does not change the result.
		if (!IsFlag ("地形兵器") && 5 == data.Category ) { return false; }
		if (!IsFlag ("罠") && 4 == data.Category ) { return false; }
		
		// 属性フィルタ
		if (!IsFlag ("属性・木") && 1 == data.AttackElement) { return false; }
		if (!IsFlag ("属性・火") && 2 == data.AttackElement) { return false; }
		if (!IsFlag ("属性・土") && 3 == data.AttackElement) { return false; }
		if (!IsFlag ("属性・金") && 4 == data.AttackElement) { return false; }
		if (!IsFlag ("属性・水") && 5 == data.AttackElement) { return false; }
		if (!IsFlag ("属性・無") && 6 == data.AttackElement) { return false; }
		
		// レベルフィルタ
		if (!IsFlag ("Lv・無印") && 0 == data.Lv) { return false; }
		// Weapon Lv is a grade from 0 to 4 (無印, 甲, 乙, 丙, 丁); any other value passes every level
		// check.
		if (!IsFlag ("Lv・甲") && 1 == data.Lv) { return false; }
		if (!IsFlag ("Lv・乙") && 2 == data.Lv) { return false; }
		if (!IsFlag ("Lv・丙") && 3 == data.Lv) { return false; }
		if (!IsFlag ("Lv・丁") && 4 == data.Lv) { return false; }
		
		// 保護フィルタ
		if (!IsFlag ("保護") && 1 == data.Custody ) { return false; }
		// Custody is an int, and only 1 counts as protected; every other value falls under 保護以外.
		if (!IsFlag ("保護以外") && 1 != data.Custody ) { return false; }
		
		return true;
	}

	/// <summary>
	/// データがフィルター発動可能か.
	/// </summary>
	/// <param name="data">データ.</param>
	/// <remarks>
	/// trueの場合表示
	/// falseの場合非表示
	/// </remarks>
	public bool IsActive( MaterialData data )
	{
		// 消費アイテムフィルタがない
		return IsActive ( data as ItemData );
	}

	/// <summary>
	/// データがフィルター発動可能か.
	/// </summary>
	/// <param name="data">データ.</param>
	/// <remarks>
	/// trueの場合表示
	/// falseの場合非表示
	/// </remarks>
	public bool IsActive( JunkData data )
	{
		// 消費アイテムフィルタがない
		return IsActive ( data as ItemData );
	}

	/// <summary>
	/// データがフィルター発動可能か.
	/// </summary>
	/// <param name="majin">データ.</param>
	/// <remarks>
	/// trueの場合表示
	/// falseの場合非表示
	/// </remarks>
	public bool IsActive( Majin majin )
	{
		// 魔神共通フィルタ
		if( null == majin ) 				{ return true; }
		
		// レアリティフィルタ
		if (!IsFlag ("C") && 1 == majin.Rarity) { return false; }
		// Majin rarity is compared against 1 to 5 for C to SSR rather than the 100-step values
		// used by the ItemData, DemonData and WeaponData overloads, while the flag names are
		// shared.
		if (!IsFlag ("HC") && 2 == majin.Rarity) { return false; }
		if (!IsFlag ("R") && 3 == majin.Rarity) { return false; }
		if (!IsFlag ("SR") && 4 == majin.Rarity) { return false; }
		if (!IsFlag ("SSR") && 5 == majin.Rarity) { return false; }
		
		// 体型フィルタ
		if (!IsFlag ("人型") && GameDefine.EMajinType.eHumanoid == majin.Type) { return false; }
		if (!IsFlag ("四足型") && GameDefine.EMajinType.e4Legged == majin.Type) { return false; }
		if (!IsFlag ("飛行型") && GameDefine.EMajinType.eWinged == majin.Type) { return false; }
		
		// レベルフィルタ
		if (!IsFlag ("LvMAX") && majin.Lv >= majin.LvLimit) { return false; }
		if (!IsFlag ("LvMAX以外") && majin.Lv < majin.LvLimit) { return false; }
		
		// 属性フィルタ
		if (!IsFlag ("属性・木") && GameDefine.EFiveElements.eTree == majin.Elements) { return false; }
		if (!IsFlag ("属性・火") && GameDefine.EFiveElements.eFire == majin.Elements) { return false; }
		if (!IsFlag ("属性・土") && GameDefine.EFiveElements.eSoil == majin.Elements) { return false; }
		if (!IsFlag ("属性・金") && GameDefine.EFiveElements.eGold == majin.Elements) { return false; }
		if (!IsFlag ("属性・水") && GameDefine.EFiveElements.eWater == majin.Elements) { return false; }
		if (!IsFlag ("属性・無") && GameDefine.EFiveElements.eNothing == majin.Elements) { return false; }
		
		// 覚醒フィルタ
		if (!IsFlag ("未覚醒") && !majin.IsAwakening) { return false; }
		// IsAwakening is a bool, so these two flags cover every Majin, and switching both off
		// hides all of them.
		if (!IsFlag ("覚醒済み") && majin.IsAwakening) { return false; }
		
		// 種別
		if (!IsFlag ("進化前") && !majin.IsEvolution ) { return false; }
		// Protection has a single flag here: with 保護 off, protected Majin are hidden, and no flag
		// hides unprotected ones. After that check, 本体 off hides every Majin.
		if (!IsFlag ("進化済み") && majin.IsEvolution ) { return false; }

		// 保護フィルタ
		if (!IsFlag ("保護") && majin.Protect ) { return false; }
		
		// 本体のみ
		if (!IsFlag ("本体")) { return false; }
		
		return true;
	}

	/// <summary>
	/// データがフィルター発動可能か.
	/// </summary>
	/// <param name="majin">データ.</param>
	/// <remarks>
	/// trueの場合表示
	/// falseの場合非表示
	/// </remarks>
	public bool IsActive( MajinParts majin )
	{
		// 魔神(パーツ&本体)フィルタ
		if( null == majin ) 				{ return true; }

		// レアリティフィルタ
		if (!IsFlag ("C") && 1 == majin.Rarity) { return false; }
		if (!IsFlag ("HC") && 2 == majin.Rarity) { return false; }
		if (!IsFlag ("R") && 3 == majin.Rarity) { return false; }
		if (!IsFlag ("SR") && 4 == majin.Rarity) { return false; }
		if (!IsFlag ("SSR") && 5 == majin.Rarity) { return false; }
		
		// 体型フィルタ
		if (!IsFlag ("人型") && GameDefine.EMajinType.eHumanoid == majin.Type) { return false; }
		if (!IsFlag ("四足型") && GameDefine.EMajinType.e4Legged == majin.Type) { return false; }
		if (!IsFlag ("飛行型") && GameDefine.EMajinType.eWinged == majin.Type) { return false; }
		
		// レベルフィルタ
		if (!IsFlag ("LvMAX") && majin.Lv >= majin.LvLimit) { return false; }
		if (!IsFlag ("LvMAX以外") && majin.Lv < majin.LvLimit) { return false; }
		
		// 属性フィルタ
		if (!IsFlag ("属性・木") && GameDefine.EFiveElements.eTree == majin.Elements) { return false; }
		if (!IsFlag ("属性・火") && GameDefine.EFiveElements.eFire == majin.Elements) { return false; }
		if (!IsFlag ("属性・土") && GameDefine.EFiveElements.eSoil == majin.Elements) { return false; }
		if (!IsFlag ("属性・金") && GameDefine.EFiveElements.eGold == majin.Elements) { return false; }
		if (!IsFlag ("属性・水") && GameDefine.EFiveElements.eWater == majin.Elements) { return false; }
		if (!IsFlag ("属性・無") && GameDefine.EFiveElements.eNothing == majin.Elements) { return false; }
		
		// 覚醒フィルタ
		if (!IsFlag ("未覚醒") && !majin.IsAwakening) { return false; }
		if (!IsFlag ("覚醒済み") && majin.IsAwakening) { return false; }
		
		// 種別
		if (!IsFlag ("進化前") && !majin.IsEvolution ) { return false; }
		if (!IsFlag ("進化済み") && majin.IsEvolution ) { return false; }

		// 保護フィルタ
		if (!IsFlag ("保護") && majin.Protect ) { return false; }
		
		// パーツのみ
		if (!IsFlag ("パーツ")) { return false; }

		// Past the checks shared with the Majin overload, パーツ off hides every MajinParts, and each
		// part flag hides the part whose Part value matches.
		if (!IsFlag ("右腕") && GameDefine.EMajinPart.eRightArm == majin.Part ) { return false; }
		if (!IsFlag ("左腕") && GameDefine.EMajinPart.eLeftArm == majin.Part ) { return false; }
		if (!IsFlag ("羽") && GameDefine.EMajinPart.eWing == majin.Part ) { return false; }
		if (!IsFlag ("脚") && GameDefine.EMajinPart.eLeg == majin.Part ) { return false; }
		if (!IsFlag ("前足") && GameDefine.EMajinPart.eFrontFoot == majin.Part ) { return false; }
		if (!IsFlag ("後足") && GameDefine.EMajinPart.eHindFoot == majin.Part ) { return false; }
		
		return true;
	}

	/// <summary>
	/// A name that was never loaded or set reads as on, misspelled names included, so an unknown
	/// flag never hides anything.
	/// </summary>
	private bool IsFlag( string key )
	{
		if (false == m_flags.ContainsKey (key))
		{
			return true;
		}

		return m_flags [key];
	}
}
