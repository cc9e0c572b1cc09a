/*
 * Sorts and filters the player's item list for the item-mode popup. Init passes mode "i" to the
 * base popup, keeps the list reference, and adds toggle-name mappings for material types and
 * possession kinds. Sort reorders that list in place by master-data rarity, type or name, or by
 * acquisition. Filter reads the checked toggles on the item tab, splits them into rarity and other
 * conditions, and raises OnTapFilterButtonEvent with a new matching list built by FilterImpl.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using BRARIVEL.Net;
using System.Globalization;

public class ItemCommonSortPopup : CommonSortPopup {

	////////////////////////////////////////
	// 共通で使われるデータ
	////////////////////////////////////////
	/// <summary>
	/// アイテムデータ
	/// </summary>
	private List<UserInfo.Item> m_list;

	/// <summary>
	/// フィルター設定時に呼び出される
	/// </summary>
	public event Action<List<UserInfo.Item>> OnTapFilterButtonEvent;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(List<UserInfo.Item> targetList)
	{
		base.Init(ITEM);
		m_list	= targetList;
		// These entries are added after base.Init because it clears the map; the rarity lines
		// rewrite the values InitFilter has already set.
		m_buttonName_filterString["btn_C_i_t0"]="C";
		m_buttonName_filterString["btn_HC_i_t0"]="HC";
		m_buttonName_filterString["btn_R_i_t0"]="R";
		m_buttonName_filterString["btn_SR_i_t0"]="SR";
		m_buttonName_filterString["btn_SSR_i_t0"]="SSR";
		m_buttonName_filterString["btn_type00_i_t0"]="絶界マテリアル木";
		m_buttonName_filterString["btn_type01_i_t0"]="絶界マテリアル火";
		m_buttonName_filterString["btn_type02_i_t0"]="絶界マテリアル土";
		m_buttonName_filterString["btn_type03_i_t0"]="絶界マテリアル金";
		m_buttonName_filterString["btn_type04_i_t0"]="絶界マテリアル水";
		// Possession toggles map to item type codes as strings, which FilterImpl compares with the
		// master data's type.
		m_buttonName_filterString["btn_moti_i_T0"]="2";
		m_buttonName_filterString["btn_bai_i_T0"]="3";
		m_buttonName_filterString["btn_sozai_i_T0"]="1";
	}

	/// <summary>
	/// Filter(絞込み)
	/// </summary>
	public override void Filter()
	{
		typeLabelText		= string.Empty;
		orderLabelText 		= string.Empty;

		// 絞込みで最初に使うやつ
		var conditions		= new List<string>();

		// レアリティ絞込みで使うやつ
		var rarityConditions	= new List<string>();

		// チェックがついているボタン
		// getコンポーネントで今回のポップアップで使うボタンを数えるより現状定数でUIToggleの配列を設けてボタンのインデックスを定数化した方が実装リソースが少なく工数も少なく済むのでこのやり方で
		Transform tab				= GetScript<Transform> ("03_item_set/tab_02");
		// Toggles come in hierarchy order, inactive ones included. The loops below take the first
		// five as the rarity buttons, whose names must be keys in the map; later toggles count
		// only when checked and present in the map.
		UIToggle[] child			= tab.gameObject.GetComponentsInChildren<UIToggle> (true);

		// ボタンのインデックスが0から4までがレアリティ
		for(int i = 0; i < 5; ++i)
		{
			// 該当ボタンにチェックが入っているか
			if(child[i].value == true)
			{
				// ここに入っているレアリティでフィルターをかける
				rarityConditions.Add (m_buttonName_filterString[child[i].name]);
			}
		}

		// それより後のボタンが所持条件の絞込み
		for(int i = 5; i < child.Length; ++i)
		{
			// 該当ボタンにチェックが入っているか
			if (child [i].value == true && m_buttonName_filterString.ContainsKey(child[i].name) == true) {
				// 所持数かアイテムの種類が入る
				conditions.Add (m_buttonName_filterString [child [i].name]);
			}
		}

		// フィルター実行
		var result	= FilterImpl(conditions, rarityConditions);

		// Only the filter event is raised on this path; OnTapSortButtonEvent is not.
		if(OnTapFilterButtonEvent != null)
		{
			OnTapFilterButtonEvent(result);
		}
	}

	/// <summary>
	/// Sort(ソート)
	/// </summary>
	/// <param name="type">タイプ</param>
	/// <param name="isOrderUp">昇順か降順か</param>
	public override void Sort(string type, bool isOrderUp)
	{
		typeLabelText		= string.Empty;
		orderLabelText 		= isOrderUp ? "昇" : "降";

		// レアリティ
		if (Regex.Match (type, "rarity").Success) {
			m_list.Sort ((a, b) => {
				// Rarity and type come from the item master data found by templateID, looked up
				// for both items on every comparison.
				tm_item_info_list aData = BRARIVELApp.ParamManager.GetParam<tm_item_info>().GetDataFromID(a.templateID);
				tm_item_info_list bData = BRARIVELApp.ParamManager.GetParam<tm_item_info>().GetDataFromID(b.templateID);

				if(isOrderUp == true){
					return aData.rarity - bData.rarity;
				}else{
					return bData.rarity - aData.rarity;
				}
			});
			typeLabelText = "レアリティ";
		} 
		// 種類
		else if (Regex.Match (type, "kind").Success) {
			m_list.Sort ((a, b) => {
				tm_item_info_list aData = BRARIVELApp.ParamManager.GetParam<tm_item_info>().GetDataFromID(a.templateID);
				tm_item_info_list bData = BRARIVELApp.ParamManager.GetParam<tm_item_info>().GetDataFromID(b.templateID);

				if(isOrderUp == true){
					return aData.type - bData.type;
				}else{
					return bData.type - aData.type;
				}
			});
			typeLabelText = "種類";
		}
		// アイテム名
		else if (Regex.Match (type, "name").Success) {
			m_list.Sort ((a, b) => {
				tm_item_info_list aData = BRARIVELApp.ParamManager.GetParam<tm_item_info>().GetDataFromID(a.templateID);
				tm_item_info_list bData = BRARIVELApp.ParamManager.GetParam<tm_item_info>().GetDataFromID(b.templateID);
				System.Globalization.CultureInfo culInfo = new System.Globalization.CultureInfo("ja-JP");

				if(isOrderUp == true)
				{
					return culInfo.CompareInfo.Compare(aData.item_name, bData.item_name, CompareOptions.IgnoreKanaType);
				}
				else
				{
					return culInfo.CompareInfo.Compare(bData.item_name, aData.item_name, CompareOptions.IgnoreKanaType);
				}
			});
			typeLabelText = "名前";
		} 
		// 入手順
		else if (Regex.Match (type, "get").Success) {
			// Acquisition is read from the user item itself, not from master data.
			m_list.Sort ((a, b) => {
				if(isOrderUp == true){
					return a.acquisition - b.acquisition;
				}else{
					return b.acquisition - a.acquisition;
				}
			});

			typeLabelText	= "入手順";
		}
	}

	/// <summary>
	/// フィルター用メソッドの具体的な定義
	/// </summary>
	public List<UserInfo.Item> FilterImpl(List<string> cons, List<string> rareCons)
	{
		var result	= new List<UserInfo.Item>();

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

		foreach(var data in m_list)
		{
			// Each item's rarity index picks a name from GameDefine.cRarityNamesForFilter, and
			// that name must be one of rareCons.
			tm_item_info_list itemData = BRARIVELApp.ParamManager.GetParam<tm_item_info>().GetDataFromID(data.templateID);

			// レアリティで一致するものがあるかチェック
			string rarity = GameDefine.cRarityNamesForFilter[itemData.rarity];

			bool isRarityCheck = false;

			foreach(var p in rareCons)
			{
				if(p == rarity)
				{
					isRarityCheck = true;
					break;
				}
			}

			// 一つも一致しなかったら
			if(isRarityCheck == false)
			{
				continue;
			}


			// The flag is reused for the second test: the item passes if a condition equals its
			// item name, such as a material name, or its type as a string.
			isRarityCheck = (cons.Count == 0 ? true : false);
			foreach(var p in cons)
			{
				// アイテム名
				if(p == itemData.item_name)
				{
					isRarityCheck = true;
					break;
				}
				// アイテム種類
				else if(p == itemData.type.ToString() || (p == "1" && itemData.type == 4))
				{
					isRarityCheck = true;
					break;
				}
			}

			if(isRarityCheck == false)
			{
				continue;
			}

			// Only items that pass both tests are added, in m_list's current order.
			result.Add (data);
		}

		return result;
	}
}
