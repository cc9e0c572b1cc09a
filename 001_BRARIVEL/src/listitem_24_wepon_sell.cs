/*
 * Backs one row of the weapon sell list. Init fills the row and disables the check button for
 * weapons that are repairing, in custody or in the deck. Update then calls ChangeLock every frame,
 * which refreshes the weapon from the inventory by ID and recomputes the lock sprite and the check
 * button. The owner drives selection: DidTapCheck passes the row to didTap, SetMarkActive shows or
 * hides the mark and sets the flag, and SetButtonCheck limits further picks. Both tap handlers do
 * nothing while a WeaponDetails_View book is active.
 */
using System;
using BRARIVEL;
using BRARIVEL.Net;
using UnityEngine;

// IA基地 / 武器売却
public class listitem_24_wepon_sell : UIBase
{
	public int Index { get { return m_index; } }

	public bool IsSelected { get { return m_isSelected; } }

	/// <summary>
	/// Each read replaces m_weapons with the inventory entry of the same ID when one exists.
	/// Otherwise it returns the weapon held so far.
	/// </summary>
	public WeaponData WeaponData
	{
		get
		{
			var data = BRARIVELApp.InventoryData.WeaponList.Find((wd) => wd.ID == m_weapons.ID);
			if (data != null) m_weapons = data;
			return m_weapons;
		}
	}

	private System.Action<listitem_24_wepon_sell> m_didTapDetail;
	private System.Action<listitem_24_wepon_sell> m_didTap;
	private WeaponData m_weapons;
	private bool m_isSelected = false;
	/// <summary>
	/// Set by SetButtonCheck and read by ChangeLock on every frame, so a limit keeps holding until
	/// a call with a true flag clears it.
	/// </summary>
	private bool m_checkLimited = false;
	private int m_index;

	public void Init(WeaponData data, int index, System.Action<listitem_24_wepon_sell> didTap, System.Action<listitem_24_wepon_sell> didTapDetail)
	{
		m_index = index;
		m_weapons = data;
		GetScript<UILabel>("label_01_item_name").text = m_weapons.Name;                                                //名前
		GetScript<UILabel>("Lab_05_plice").text = m_weapons.PriceForSell.ToString();                         //価格
		GetScript<UILabel>("Lab_06_hurutetu").text = m_weapons.ItemForSell.ToString();                                //売却で入るアイテムの個数
		GetScript<UISprite>("rarity ").spriteName = m_weapons.RarityFrameText;
		GetScript<UISprite>("rarity ").spriteName = m_weapons.RarityFrameText;
		// The lock sprite appears only when Custody is 1; any other value gets an empty sprite
		// name.
		GetScript<UISprite>("lock").spriteName = m_weapons.Custody == 1 ? "detail_lock_on" : string.Empty;
		int power = m_weapons.Power;
		GetScript<UILabel>("label_03_kou").text = power.ToString();                                                      // 攻
		int armor = m_weapons.Armor;
		GetScript<UILabel>("label_04_bou").text = armor.ToString();                                                           // 防
		int maxhp = m_weapons.MaxHP;
		GetScript<UILabel>("label_02_tai").text = maxhp.ToString();                                                           // 耐久

		GetScript<UILabel>("label08_zokusei").text = GameDefine.cWeaponsTypeName[m_weapons.Category];                    // 属性
		GetScript<UILabel>("label07_level").text = m_weapons.LevelText;                                                            //レベル
		TextureGetter.GetWeaponsTextureKari(m_weapons, GetScript<UITexture>("Texture"));                                                 // 武器画像

		// ダイアグラム
		GetScript<DiagramGenerater>("Diagram00").ClearParam();
		GetScript<DiagramGenerater>("Diagram00").SetParam(m_weapons.DiagramParam);
		// 詳しく
		EventDelegate.Set(GetScript<UIButton>("Btn_details").onClick, DidTapDetail);
		// チェック
		EventDelegate.Set(GetScript<UIButton>("button_check").onClick, DidTapCheck);
		// 保管中、出撃装備中にSell画面に遷移してからロックしたら武器選択できなくなる。
		// チェック
		if (m_weapons.IsRepairing || m_weapons.Custody == 1 || NetworkManager.ResponseCache.DECK.IsDeckJoin(m_weapons))
		{
			GetScript<UIButton>("button_check").isEnabled = false;
		}

		// 修理中
		GetScript<UISprite>("PGM_break").gameObject.SetActive(m_weapons.IsRepairing);

		// 出撃中
		GetScript<UISprite>("PGM_join").gameObject.SetActive(NetworkManager.ResponseCache.DECK.IsDeckJoin(m_weapons));

		// 武器レベルアイコン
		GetScript<UISprite>("PGM_weapon_level").spriteName = m_weapons.AssetLevelName;

		GetScript<UISprite>("new").gameObject.SetActive(m_weapons.IsNew);

		m_didTap = didTap;
		m_didTapDetail = didTapDetail;
	}

	/// <summary>
	/// Only acts when flag is false. It disables unselected rows but keeps selected ones enabled so
	/// they can still be unmarked. A true flag lifts that limit on the next state check.
	/// </summary>
	public void SetButtonCheck(bool flag = true)
	{
		m_checkLimited = !flag;
		if (!flag && !m_isSelected)
		{
			GetScript<UIButton>("button_check").isEnabled = false;
			return;
		}

		if (!flag && m_isSelected)
		{
			// 選択中は外せるように
			GetScript<UIButton>("button_check").isEnabled = true;
			return;
		}
	}

	public void ChangeLock()
	{
		var weapon = WeaponData;
		// A weapon that is not found counts as not in custody.
		var tmp = weapon != null ? weapon.Custody == 1 : false;
		GetScript<UISprite>("lock").spriteName = tmp ? "detail_lock_on" : string.Empty;
		if (weapon.IsRepairing || tmp || NetworkManager.ResponseCache.DECK.IsDeckJoin(weapon))
		{
			GetScript<UIButton>("button_check").isEnabled = false;
		}
		else
		{
			// Weapons that are not blocked follow the limit. With the limit set, an unselected row
			// is disabled and a selected one stays enabled so it can be unmarked; without the
			// limit, the button is enabled.
			GetScript<UIButton>("button_check").isEnabled = !m_checkLimited || m_isSelected;
		}
	}

	private void Update()
	{
		if (!base.gameObject.GetActive())
		{
			return;
		}

		// Returns early before Init; after that, the lock state and repair icon track the
		// inventory every frame.
		if (m_weapons == null)
		{
			return;
		}

		this.ChangeLock();

		// 修理中
		GetScript<UISprite>("PGM_break").gameObject.SetActive(m_weapons.IsRepairing);
	}

	/// <summary>
	/// Only this method shows or hides the check mark. DidTapCheck sets the flag but leaves the
	/// mark unchanged.
	/// </summary>
	public void SetMarkActive(bool flag)
	{
		GetScript<UISprite>("check").gameObject.SetActive(flag);
		m_isSelected = flag;
	}

	private void DidTapCheck()
	{
		if ((WeaponDetails_View.SharedInstance != null) && WeaponDetails_View.SharedInstance.GetBookActive()) { return; }

		// Sets the flag to true even when the row is already selected. In this class, only
		// SetMarkActive(false) clears it.
		m_isSelected = true;
		if (m_didTap != null) m_didTap(this);
	}

	private void DidTapDetail()
	{
		if ((WeaponDetails_View.SharedInstance != null) && WeaponDetails_View.SharedInstance.GetBookActive()) { return; }

		// On close, and only when a detail callback was given, the owner is notified and the lock
		// sprite is redrawn from fresh inventory data. The &= can only turn the check button off,
		// never on.
		WeaponDictionaly_Screen.OpenWeaponDetail(this.m_weapons, () =>
		{
			if (m_didTapDetail != null)
			{
				m_didTapDetail(this);
				var weapon = WeaponData;
				var tmp = weapon != null ? weapon.Custody == 1 : false;
				GetScript<UISprite>("lock").spriteName = tmp ? "detail_lock_on" : string.Empty;
				GetScript<UIButton>("button_check").isEnabled &= !tmp;
			}
		});
	}
}
