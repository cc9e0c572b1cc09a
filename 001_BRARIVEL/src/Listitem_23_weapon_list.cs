/*
 * Drives one row of the owned weapon list. Init fills in the stats, the custody, repairing and
 * in-deck icons, the texture, the diagram and a range display, and routes a tap on the row to the
 * didTap callback. While the row is active, Update recomputes the repair icon every frame from
 * RepairTimeText. The detail button hides the shared weapon list of Weapon_Screen while the detail
 * view is open and restores it on close. OnDestroy removes the range object that Init created.
 */
using System;
using UnityEngine;
using BRARIVEL;

// IA基地 / 武器情報 / 一覧
public class Listitem_23_weapon_list : UIBase
{
	/// <summary>
	/// Range display object created in Init and destroyed in OnDestroy.
	/// </summary>
	private GameObject m_range;
	private int m_index;
	private UITexture[] m_rangeArray;
	private BRARIVEL.WeaponData m_playerWeapons;
	private System.Action<Listitem_23_weapon_list> m_didTap;

	// プロパティ
	public BRARIVEL.WeaponData PlayerWeapons { get { return m_playerWeapons; } }
	public int Index { get { return m_index; } }

	public void Init(BRARIVEL.WeaponData pw, int index, System.Action<Listitem_23_weapon_list> didTap = null)
	{
		m_playerWeapons = pw;
		m_index = index;

		// 名前
		GetScript<UILabel>("label01_name").text = pw.Name;

		// レベル
		GetScript<UILabel>("label02_level").text = pw.LevelText;

		// Cost
		GetScript<UILabel>("label03_cost").text = pw.Cost.ToString();

		// 照準
		GetScript<UILabel>("label04_shojun").text = pw.Aim.ToString();
		GetScript<UILabel>("shojun_label").text = pw.AimText;

		// 射程
		GetScript<UILabel>("label05_syatei").text = pw.MaxRange.ToString();

		// 耐久
		GetScript<UILabel>("label06_tai").text = pw.MaxHP.ToString();

		// 攻
		GetScript<UILabel>("label07_kou").text = pw.Power.ToString();

		// 防
		GetScript<UILabel>("label08_bou").text = pw.Armor.ToString();

		// 属性
		GetScript<UILabel>("label09_zokusei").text = GameDefine.cWeaponsTypeName[pw.Category];

		// 保管中
		GetScript<UISprite>("PGM_custody").gameObject.SetActive(pw.Custody == 1);

		// 修理中
		GetScript<UISprite>("PGM_break").gameObject.SetActive(pw.IsRepairing);

		// 出撃中
		GetScript<UISprite>("PGM_join").gameObject.SetActive(BRARIVEL.Net.NetworkManager.ResponseCache.DECK.IsDeckJoin(pw));

		// 武器レベルアイコン
		GetScript<UISprite>("PGM_weapon_level").spriteName = pw.AssetLevelName;

		// 武器レアリティ
		GetScript<UISprite>("PGM_rarity").spriteName = pw.RarityFrameText;

		// 武器画像
		TextureGetter.GetWeaponsTextureKari(pw, GetScript<UITexture>("Texture"));

		// ダイアグラム
		GetScript<DiagramGenerater>("Diagram00").ClearParam();
		GetScript<DiagramGenerater>("Diagram00").SetParam(pw.DiagramParam);

		// 詳細
		EventDelegate.Set(GetScript<UIButton>("button_syousai").onClick, DidTapDetail);

		// 射程
		m_range = this.InstantiatePrefab(GetScript<Transform>("haiti__battle_range").gameObject, "haichi__battle_range");
		m_range.GetComponent<Range>().Init(pw);

		// 武器
		UIButton btn = base.GetComponent<UIButton>();
		EventDelegate.Set(btn.onClick, DidTapListItem);
		m_didTap = didTap;
	}

	/// <summary>
	/// Returns early when the row is inactive or Init has not run yet, because UpdateRepairTime
	/// reads m_playerWeapons.
	/// </summary>
	private void Update()
	{
		if (!base.gameObject.GetActive())
		{
			return;
		}
		if (m_playerWeapons == null)
		{
			return;
		}

		// 修理中の時間更新
		this.UpdateRepairTime();
	}

	/// <summary>
	/// The repair icon is on whenever RepairTimeText is non-empty and off when it is null or empty.
	/// From the first frame on, this replaces the IsRepairing value that Init used.
	/// </summary>
	private void UpdateRepairTime()
	{
		// 修理中の処理
		string repairing_time = m_playerWeapons.RepairTimeText;

		if (!string.IsNullOrEmpty(repairing_time))
		{
			GetScript<UISprite>("PGM_break").gameObject.SetActive(true);
		}
		else
		{
			GetScript<UISprite>("PGM_break").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the repair icon directly; while the row is active, Update recomputes it on the next
	/// frame.
	/// </summary>
	public void SetRepairActive(bool flag)
	{
		GetScript<UISprite>("PGM_break").gameObject.SetActive(flag);
	}

	private void DidTapListItem()
	{
		if (m_didTap != null) m_didTap(this);
	}

	private void DidTapDetail()
	{

		// 止める
		Weapon_Screen.SharedInstance.m_weaponListPrefab.gameObject.SetActive(false);
		WeaponDictionaly_Screen.OpenWeaponDetail(this.m_playerWeapons, () =>
		{

			Weapon_Screen.SharedInstance.m_weaponListPrefab.gameObject.SetActive(true);
			// 詳細画面からの復帰だったら保管中の情報を有効にする
			var weaponData = BRARIVELApp.InventoryData.WeaponList.Find((i) =>
			{
				return i.ID == m_playerWeapons.ID;
			});
			GetScript<UISprite>("PGM_custody").gameObject.SetActive(weaponData != null && weaponData.Custody == 1);
		});

	}


	protected override void OnDestroy()
	{
		base.OnDestroy();

		// m_range is null when Init never ran, and it is cleared after Destroy so a later check
		// sees it as gone.
		if (m_range != null)
		{
			UnityEngine.GameObject.Destroy(m_range);
			m_range = null;
		}
	}
}
