/*
 * Shows one weapon under repair and lets the player finish the repair at once by spending repair
 * items. Update counts down each frame from RepairCurrentTime against the server clock. Once that
 * time has passed, it hides the row and asks Weapon_Screen to update its list, unless a repair
 * request is in progress. The repair button checks the Sephirah count and confirms through a
 * PopupChangeInventory dialog. It then runs the Repair coroutine, which sends the repair request,
 * reloads the weapon list and reports back through the didTap callback. isRunning links that
 * coroutine to Update.
 */
using System;
using System.Collections;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net.Classes;

public class Listitem_25_wepon_syuuri : UIBase
{

	/// <summary>
	/// True from the start of the repair request until Repair ends on any path. While it is set,
	/// Update does not hide the row when the timer runs out.
	/// </summary>
	private bool isRunning;
	private WeaponData m_playerWeapons;
	private System.Action<Listitem_25_wepon_syuuri> m_didTap;

	public WeaponData PlayerWeapons { get { return m_playerWeapons; } }

	public void Init(BRARIVEL.WeaponData pw, System.Action<Listitem_25_wepon_syuuri> didTap = null)
	{
		m_playerWeapons = pw;

		GetScript<UILabel>("label01_name").text = pw.Name;													// 名前
		GetScript<UILabel>("label02_level").text = pw.LevelText;											// レベル
		// Both time labels start with the end time; Update replaces the first one with the
		// remaining span each frame.
		GetScript<UILabel>("label03_time_now").text = pw.RepairEndTime;										// 残り時間(タイムスパンで変更) 
		GetScript<UILabel>("label04_time_last").text = pw.RepairEndTime;									// 終了時間
		GetScript<UISprite>("rarity ").spriteName = pw.RarityFrameText;										// 武器レアリティ
		TextureGetter.GetWeaponsTextureKari(pw, GetScript<UITexture>("Texture"));							// 武器画像
		GetScript<UISprite>("PGM_weapon_level").spriteName = pw.AssetLevelName;								// 武器レベルアイコン
		EventDelegate.Set(GetScript<UIButton>("button").onClick, DidTapSephira);							// 修理
		EventDelegate.Set(GetScript<UIButton>("Btn_details").onClick, DidTapDetail);						// 詳細
		GetScript<UILabel>("button/Label").text = m_playerWeapons.RepairValue.ToString();					// 所持数

		m_didTap = didTap;
	}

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

		// Parsed every frame from the stored string; remain goes negative once the server time is
		// past it. With 90 seconds left, the label shows 00:01:30 in TimeSpan's default format.
		DateTimeOffset repairing_time = DateTimeOffset.Parse(m_playerWeapons.RepairCurrentTime);
		TimeSpan remain = repairing_time.Subtract(BRARIVEL.Net.NetworkManager.ServerTime);

		if (remain < TimeSpan.Zero)
		{
			// 実際に修理中の処理動いてる時はスキップ
			if (isRunning)
			{
				return;
			}

			// Unity stops calling Update on an inactive object, so each expiry requests
			// UpdateWeaponList only once.
			base.gameObject.SetActive(false);
			Weapon_Screen.SharedInstance.UpdateWeaponList(this);
		}
		else
		{
			GetScript<UILabel>("label03_time_now").text = remain.ToString();
		}
	}

	/// <summary>
	/// Detaches the repair handler and clears the labels, texture and weapon. Update then returns
	/// early until Init runs again.
	/// </summary>
	public void Clear()
	{
		// 項目
		EventDelegate.Remove(GetScript<UIButton>("button").onClick, DidTapSephira);
		GetScript<UILabel>("label01_name").text = string.Empty;
		GetScript<UILabel>("label02_level").text = string.Empty;
		GetScript<UILabel>("label03_time_now").text = string.Empty;
		GetScript<UILabel>("label04_time_last").text = string.Empty;
		GetScript<UILabel>("Label").text = string.Empty;
		GetScript<UITexture>("Texture").mainTexture = null;
		m_playerWeapons = null;
	}

	private void DidTapDetail()
	{
		// 止める
		Weapon_Screen.SharedInstance.m_weaponListPrefab.gameObject.SetActive(false);
		WeaponDictionaly_Screen.OpenWeaponDetail(this.m_playerWeapons, () =>
		{
			Weapon_Screen.SharedInstance.m_weaponListPrefab.gameObject.SetActive(true);
		});
	}

	private void DidTapSephira()
	{
		// 所持数チェック 足りているか
		if ((BRARIVELApp.InventoryData.Sephirah - m_playerWeapons.RepairValue) >= 0)
		{
			SetRepairDialog();
		}
		else
		{
			PopupManager.Create<PopupYN>("PopupYN").Init(
				 Localization.Get("WEAPON_SEPHIRA_Q"),
				 () =>
				 {
					 Purchase_Popup.Open(
					 () =>
					 {

					 });
				 },
				 () =>
				 {

				 }, false);
		}
	}

	/// <summary>
	/// On accept, the dialog takes one of three paths. If Sephirah is 0 or less, it shows the
	/// purchase prompt. If the row is still active, it runs the repair coroutine. If the row is no
	/// longer active, for example after Update hid it on expiry, it shows an already-repaired
	/// notice.
	/// </summary>
	private void SetRepairDialog()
	{
		// 指定した修理を消費して、すぐに修理できますがよろしいでしょうか
		var repairDialog = PopupManager.Create<PopupChangeInventory>("PopupChangeInventory");
		repairDialog.Init(
		Localization.Get("WEAPON_FIX_QUICKLY"),
		() =>
		{
			// でかい修復光を一定個消費で終了

			// 修復ふらすこ個数チェック
			if (BRARIVELApp.InventoryData.Sephirah <= 0)
			{
				PopupManager.Create<PopupYN>("PopupYN")
				.Init(Localization.Get("WEAPON_SEPHIRA_Q"),
					() =>
					{
						Purchase_Popup.Open(
						() =>
						{

						});
					},
				() =>
				{

				}, false);
			}
			else if (base.gameObject.GetActive())
			{
				// 修理する
				isRunning = true;
				// StartCoroutine runs on this component, which is why the active check comes
				// first. isRunning is set beforehand so Update keeps the row while the request is
				// out.
				StartCoroutine(this.Repair(m_playerWeapons.ID, m_playerWeapons.RepairItemCN));
			}
			else
			{
				// The shared list's back button stays disabled until the notice is dismissed; its
				// OK callback enables it again.
				if (Weapon_Screen.SharedInstance != null)
					Weapon_Screen.SharedInstance.m_weaponListPrefab.GetComponent<UIBase>()
					.GetScript<UIButton>("Btn_back").isEnabled = false;

				// 修理した
				PopupManager.Create<PopupOK>("PopupOK").Init(
				Localization.Get("WEAPON_FIX_ALREADY"),
				() =>
				{
					if (Weapon_Screen.SharedInstance != null)
					Weapon_Screen.SharedInstance.m_weaponListPrefab.GetComponent<UIBase>()
					.GetScript<UIButton>("Btn_back").isEnabled = true;
				},
				true
				);
			}
		},
		() =>
		{
		});

		// 修理光
		var addItem = new ItemData(30001, 1);
		repairDialog.AddItem(addItem.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN(addItem.CN), m_playerWeapons.RepairValue);
	}

	/// <summary>
	/// Input stays locked for both server calls and is unlocked again on every exit path.
	/// </summary>
	private IEnumerator Repair(int id, int iid)
	{
		LockInputManager.SharedInstance.IsLock = true;
		var data = new Repair[] { new Repair {
				WEAPON_ID = id,
				ITEM_CN =  iid
			} };

		var coroutine = APIHelper.ReqInventoryRepairWeapon(data);
		yield return StartCoroutine(coroutine);

		// Current holds the last value the request coroutine yielded, read here as its success
		// flag. On failure, the reload and the notice are skipped.
		if (!(bool)coroutine.Current)
		{
			LockInputManager.SharedInstance.IsLock = false;
			isRunning = false;
			yield break;
		}

		var coroutine2 = APIHelper.ReqCommon<BRARIVEL.Net.ReqInventoryListWeapon>(false);
		yield return StartCoroutine(coroutine2);
		// Unlocked before the result is checked, so input is free after the reload whether it
		// succeeded or failed.
		LockInputManager.SharedInstance.IsLock = false;
		if (!(bool)coroutine2.Current)
		{
			isRunning = false;
			yield break;
		}

		// Success notice; its OK callback passes the row to didTap so the owner can react after
		// the reload.
		PopupManager.Create<PopupOK>("PopupOK").Init(m_playerWeapons.Name + Localization.Get("SETUP_REPAIR_END"), () =>
		{
			if (m_didTap != null) m_didTap(this);
		}, true);

		isRunning = false;
	}
}
