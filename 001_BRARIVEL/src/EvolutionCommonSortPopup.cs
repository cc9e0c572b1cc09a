/*
 * Sorts a caller-supplied list of evolution entries in place for the evolution-mode popup. Init
 * passes mode "e" to the base popup and keeps a reference to the list. When OK is tapped in sort
 * mode, the base class calls Sort with the chosen toggle's name, and the first keyword found in
 * that name selects the comparer and the label text the base event reports. The filtering entry
 * point takes rarity and possession condition lists and returns a new list.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using BRARIVEL.Net;
using System.Globalization;

public class EvolutionCommonSortPopup : CommonSortPopup {

	////////////////////////////////////////
	// 共通で使われるデータ
	////////////////////////////////////////
	/// <summary>
	/// 魔人データ
	/// </summary>
	private List<EvolutionItemData> m_list;

	/// <summary>
	/// フィルター設定時に呼び出される
	/// </summary>
	public event Action<List<UserInfo.Item>> OnTapFilterButtonEvent;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(List<EvolutionItemData> targetList)
	{
		// base.Init must run first so the evolution tab and its toggles are set up; the list is
		// kept by reference, so Sort reorders the caller's own list.
		base.Init(EVOLUTION);
		m_list	= targetList;
	}

	/// <summary>
	/// Sort(ソート)
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="isOrderUp">昇順か降順か</param>
	public override void Sort(string type, bool isOrderUp)
	{
		typeLabelText		= string.Empty;
		// The order text is set even when no keyword matches; in that case the list is left as it
		// is and typeLabelText stays empty.
		orderLabelText 		= isOrderUp ? "昇" : "降";

		// 入手順
		if (Regex.Match (type, "get").Success) {
			// Keywords are tested as substrings in this order and the first hit wins. Ascending
			// returns a's value minus b's and descending swaps them, e.g. Acquisition 3 and 7 give
			// -4 ascending, putting a first, and 4 descending.
			m_list.Sort ((a, b) => {
				Majin aData = a.MajinData;
				Majin bData = b.MajinData;

				if(isOrderUp == true){
					return aData.Acquisition - bData.Acquisition;
				}else{
					return bData.Acquisition - aData.Acquisition;
				}
			});

			typeLabelText	= "入手順";
		}

		// レベル
		else if(Regex.Match(type, "Lv").Success)
		{
			m_list.Sort ((a, b) => {
				Majin aData = a.MajinData;
				Majin bData = b.MajinData;

				if(isOrderUp == true)
				{
					return aData.Lv - bData.Lv;
				}
				else
				{
					return bData.Lv - aData.Lv;
				}
			});
			typeLabelText = "レベル";
		}

		// 名前
		else if (Regex.Match (type, "name").Success) {
			m_list.Sort ((a, b) => {
				Majin aData = a.MajinData;
				Majin bData = b.MajinData;

				// A ja-JP comparison with IgnoreKanaType treats hiragana and katakana readings as
				// equal, so "あ" and "ア" compare the same.
				System.Globalization.CultureInfo culInfo = new System.Globalization.CultureInfo("ja-JP");

				if(isOrderUp == true)
				{
					return culInfo.CompareInfo.Compare(aData.Furigana, bData.Furigana, CompareOptions.IgnoreKanaType);
				}
				else
				{
					return culInfo.CompareInfo.Compare(bData.Furigana, aData.Furigana, CompareOptions.IgnoreKanaType);
				}
			});
			typeLabelText = "名前";
		}
		// 本体
		else if (Regex.Match (type, "parts07").Success) {
			// Ascending puts IsMajin entries before IsParts ones and descending puts them after;
			// every other pair compares equal, and List.Sort is not stable, so equal entries may
			// swap places.
			m_list.Sort ((a, b) => {
				if (isOrderUp == true) {
					// 本体が先
					if(a.IsMajin == true && b.IsMajin == true)
					{
						return 0;
					}
					else if(a.IsMajin == true && b.IsParts == true)
					{
						return -1;
					}
					else if(a.IsParts == true && b.IsMajin == true)
					{
						return 1;
					}
					else
					{
						return 0;
					}
				
		     	} else { // 部位が先
					if(a.IsMajin == true && b.IsMajin == true)
					{
						return 0;
					}
					else if(a.IsMajin == true && b.IsParts == true)
					{
						return 1;
					}
					else if(a.IsParts == true && b.IsMajin == true)
					{
						return -1;
					}
					else
					{
						return 0;
					}
				}
			});

			typeLabelText = "本体";
		}
		// 部位
		else if (Regex.Match (type, "parts08").Success) {
			m_list.Sort ((a, b) => {
				if (isOrderUp == true) {
					if(a.IsMajin == true && b.IsMajin == true)
					{
						return 0;
					}
					else if(a.IsMajin == true && b.IsParts == true)
					{
						return 1;
					}
					else if(a.IsParts == true && b.IsMajin == true)
					{
						return -1;
					}
					else
					{
						return 0;
					}
				} else { // 部位が先
					if(a.IsMajin == true && b.IsMajin == true)
					{
						return 0;
					}
					else if(a.IsMajin == true && b.IsParts == true)
					{
						return 1;
					}
					else if(a.IsParts == true && b.IsMajin == true)
					{
						return -1;
					}
					else
					{
						return 0;
					}
				}
			});

			typeLabelText = "部位";
		}
		// 耐久値
		else if (Regex.Match (type, "hp").Success) {
			m_list.Sort ((a, b) => {
				Majin aData = a.MajinData;
				Majin bData = b.MajinData;

				if (isOrderUp == true) {
					return aData.MaxHP - bData.MaxHP;
				} else {
					return bData.MaxHP - aData.MaxHP;
				}
			});
			typeLabelText = "耐久値";
		}
		// 免疫力
		else if (Regex.Match (type, "immunity").Success) {
			m_list.Sort ((a, b) => {
				Majin aData = a.MajinData;
				Majin bData = b.MajinData;

				if (isOrderUp == true) {
					return aData.Immunity - bData.Immunity;
				} else {
					return bData.Immunity - aData.Immunity;
				}
			});
			typeLabelText = "免疫力";
		}
		// 防御力
		else if (Regex.Match (type, "def").Success) {
			m_list.Sort ((a, b) => {
				Majin aData = a.MajinData;
				Majin bData = b.MajinData;

				if (isOrderUp == true) {
					return aData.Armor - bData.Armor;
				} else {
					return bData.Armor - aData.Armor;
				}
			});
			typeLabelText = "防御力";
		}
		// 機動力
		else if (Regex.Match (type, "mobility").Success) {
			m_list.Sort ((a, b) => {
				Majin aData = a.MajinData;
				Majin bData = b.MajinData;

				if (isOrderUp == true) {
					return aData.MoveRange - bData.MoveRange;
				} else {
					return bData.MoveRange - aData.MoveRange;
				}
			});
			typeLabelText = "機動力";
		}
		// 攻撃力
		else if (Regex.Match (type, "atack").Success) {
			m_list.Sort ((a, b) => {
				Majin aData = a.MajinData;
				Majin bData = b.MajinData;

				if (isOrderUp == true) {
					// Attack power is looked up from each entry's AttackID on every comparison.
					return Attack.GetAttackData(aData.AttackID).Power - Attack.GetAttackData(bData.AttackID).Power;
				} else {
					return Attack.GetAttackData(bData.AttackID).Power - Attack.GetAttackData(aData.AttackID).Power;
				}
			});
			typeLabelText = "攻撃力";
		}
		// 俊敏力
		else if (Regex.Match (type, "speed").Success) {
			m_list.Sort ((a, b) => {
				Majin aData = a.MajinData;
				Majin bData = b.MajinData;

				if (isOrderUp == true) {
					return aData.Speed - bData.Speed;
				} else {
					return bData.Speed - aData.Speed;
				}
			});
			typeLabelText = "俊敏力";
		}
		else
		{
			// Tries "atk00" to "atk04"; the index is cast to the five-elements enum and also picks
			// the label, e.g. "atk02" uses element 2 and GameDefine.cFiveElementsName[2].
			for(int i = 0; i < 5; i++)
			{
				// 整合属性攻撃力
				if (Regex.Match (type, "atk0" + i).Success) {
					// The comparer captures the loop variable i, but it runs only inside this Sort
					// call, before break ends the loop, so i still holds the matched index.
					m_list.Sort ((a, b) => {
						Majin aData = a.MajinData;
						Majin bData = b.MajinData;

						if (isOrderUp == true) {
							return aData.GetElementValue((GameDefine.EFiveElements)i) - bData.GetElementValue((GameDefine.EFiveElements)i);
						} else {
							return bData.GetElementValue((GameDefine.EFiveElements)i) - aData.GetElementValue((GameDefine.EFiveElements)i);
						}
					});
					typeLabelText = GameDefine.cFiveElementsName[i] + "属性攻撃力";
					break;
				}
			}
		}
	}

	/// <summary>
	/// フィルター用メソッドの具体的な定義
	/// </summary>
	public List<EvolutionItemData> FilterImpl(List<string> cons, List<string> rareCons)
	{
		// Returns an empty list when either condition list is empty; m_list itself is not changed
		// here.
		var result	= new List<EvolutionItemData>();

		// レアリティのチェックが全部外されていたら返す
		if(rareCons.Count == 0)
		{
			return result;
		}

		// 所持系でのチェックが全部外されていたら返す
		if(cons.Count == 0)
		{
			return result;
		}

		return result;
	}
}
