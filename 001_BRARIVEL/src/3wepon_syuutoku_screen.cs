/*
 * Backs one row of the weapon purchase list. Init fills the labels, sprites, texture and diagram
 * from a WeaponShopData, counts the inventory weapons that share its CN, and wires the down, up
 * and detail buttons. The down and up buttons, on tap or long press, move an order count kept
 * between 0 and 99. After each change they hand the row to the didTap callback, so the owner can
 * read currentOrder and IsSelected. Buy resets the count and check mark, recounts owned copies and
 * returns the data; ClearOrder resets only the count and its label.
 */
using System;
using UnityEngine;
using BRARIVEL;

/// <summary>
/// Adds nothing to WeaponData; the CN goes straight to the base constructor.
/// </summary>
public class WeaponShopData : WeaponData
{
	public WeaponShopData(int cn) : base(cn) { }
}

public class listitem_21_wepon_buy : UIBase
{
	public int currentOrder { get { return m_currentOrder; } }

	private bool m_isSelected = false;
	public int Index { get { return m_index; } }
	private int m_index;
	private int m_currentOrder;
	private WeaponShopData m_weapons;
	private System.Action<listitem_21_wepon_buy> m_didTap;

	/// <summary>
	/// Reading this first recomputes m_isSelected from the order count, so it is true exactly when
	/// currentOrder is not 0. For example, an order of 3 gives true even if no tap handler set the
	/// flag.
	/// </summary>
	public bool IsSelected
	{
		get
		{
			this.SetSelect();
			return m_isSelected;
		}
	}

	public int CN { get { return m_weapons.CN; } }

	public void Init(WeaponShopData data, int index, System.Action<listitem_21_wepon_buy> didTap = null)
	{
		m_weapons = data;
		m_index = index;
		GetScript<UILabel>("label_01_item_name").text = data.Name;																//名前
		GetScript<UILabel>("Lab_05_plice").text = data.PriceForBuy.ToString();													//価格
		GetScript<UILabel>("Lab_06_hurutetu").text = data.ItemForBuy.ToString();                                                //交換に必要なアイテムの個数
		GetScript<UILabel>("label09_zokusei").text = data.TypeName;                                                              //属性
		GetScript<UISprite>("rarity ").spriteName = data.RarityFrameText;
		GetScript<UISprite>("PGM_weapon_level").spriteName = data.AssetLevelName;														// 武器レベルアイコン
		GetScript<UISprite>("new").gameObject.SetActive(data.IsNew);

		// 押された時だけの処理
		GetScript<UISprite>("check").gameObject.SetActive(false);																		// チェックマーク	
		GetScript<UILabel>("label_03_kou").text = data.Power.ToString();														// 攻
		int armor = data.Armor;
		GetScript<UILabel>("label_04_bou").text = armor.ToString();																			// 防
		int maxhp = data.MaxHP;
		GetScript<UILabel>("label_02_tai").text = maxhp.ToString();																			// 耐久
		m_currentOrder = 0;
		GetScript<UILabel>("Lab_08_number").text = m_currentOrder.ToString();												// 選択数
		if (m_currentOrder > 0)
		{
			GetScript<UISprite>("check").gameObject.SetActive(true);
		}
		GetScript<UILabel>("label10_level").text = data.LevelText;                                                           //レベル
		TextureGetter.GetWeaponsTextureKari(data, GetScript<UITexture>("Texture"));												 // 武器画像
																																			 // ダイアグラム
		GetScript<DiagramGenerater>("Diagram00").ClearParam();
		GetScript<DiagramGenerater>("Diagram00").SetParam(data.DiagramParam);

		EventDelegate.Set(GetScript<UIButton>("Btn_down").onClick, DidTapLeft);																// 左矢印
		EventDelegate.Set(GetScript<UIButton>("Btn_gain").onClick, DidTapRight);                                                // 右矢印

		var longPress = GetScript<UIButton>("Btn_down").gameObject.AddComponent<LongPressHandler>();
		longPress.SetActionLongPress(DidTapLeft);

		longPress = GetScript<UIButton>("Btn_gain").gameObject.AddComponent<LongPressHandler>();
		longPress.SetActionLongPress(DidTapRight);
		// 詳細
		EventDelegate.Set(GetScript<UIButton>("Btn_details").onClick, DidTapDetail);

		m_didTap = didTap;

		// 所持数
		var count = 0;
		foreach (var item in BRARIVELApp.InventoryData.WeaponList)
		{
			if (item.CN == data.CN)
			{
				count++;
			}
		}
		
		GetScript<UILabel>("Lab_11_shoyu").text = count.ToString ();											                // 所持数
	}

	public void ClearOrder()
	{
		m_currentOrder = 0;
		GetScript<UILabel>("Lab_08_number").text = m_currentOrder.ToString();
	}

	public WeaponShopData Buy()
	{
		GetScript<UISprite>("check").gameObject.SetActive(false);
		m_isSelected = false;
		m_currentOrder = 0;
		GetScript<UILabel>("Lab_08_number").text = m_currentOrder.ToString();

		// 購入後再度所持数を表示する
		var count = 0;
		foreach (var item in BRARIVELApp.InventoryData.WeaponList)
		{
			if (item.CN == m_weapons.CN)
			{
				count++;
			}
		}

		GetScript<UILabel>("Lab_11_shoyu").text = count.ToString();                                               // 所持数

		return m_weapons;
	}

	public void SetSelect()
	{
		m_isSelected = (m_currentOrder != 0) ? true : false;
	}

	private void DidTapLeft()
	{
		// Works on a copy so the floor can be applied. From 1 the count becomes 0 and the check
		// mark is hidden; from 0 the -1 is clamped back to 0, and the callback still fires.
		var tmp = this.m_currentOrder;
		tmp--;
		if (tmp <= 0)
		{
			this.m_currentOrder = 0;
			GetScript<UISprite>("check").gameObject.SetActive(false);
			m_isSelected = false;
		}
		else
		{
			this.m_currentOrder = tmp;
			m_isSelected = true;
		}

		GetScript<UILabel>("Lab_08_number").text = this.m_currentOrder.ToString();
		if (m_didTap != null) m_didTap(this);
	}

	private void DidTapRight()
	{
		// Increments first and clamps afterwards, so a tap at 99 yields 100 and then 99 again. The
		// check mark is shown and the callback fires even when the count did not change.
		this.m_currentOrder += 1;
		GetScript<UISprite>("check").gameObject.SetActive(true);
		m_isSelected = true;

		if (99 < this.m_currentOrder)
		{
			this.m_currentOrder = 99;
		}

		GetScript<UILabel>("Lab_08_number").text = this.m_currentOrder.ToString();
		if (m_didTap != null) m_didTap(this);
	}

	private void DidTapDetail()
	{
		// Opens the weapon detail view for this row's data, with a close callback that does
		// nothing.
		WeaponDictionaly_Screen.OpenWeaponDetail(this.m_weapons, () =>
		{
		}
		);
	}
}
