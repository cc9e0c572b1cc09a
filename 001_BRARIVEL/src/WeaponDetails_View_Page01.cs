/*
 * Fills the first page of a weapon detail view. Init looks the weapon up in the player's
 * inventory, writes name, stats, skills, junk item, movement markers, diagram and a range prefab
 * into named UI children, and wires the lock and close buttons. The looked-up weapon goes into a
 * static field shared by all instances, which Update reads every frame to refresh the repair
 * countdown. Tapping lock runs SetCustody, which blocks input during the server request and on
 * success calls Init again to redraw. Closing runs the caller's callback, hides the page and
 * clears a diagram.
 */
using BRARIVEL;
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponDetails_View_Page01 : UIBase
{
  private GameObject m_range;
  /// <summary>
  /// Static, so every page instance shares it, and Update and DidTapLock read whichever weapon the
  /// last Init stored.
  /// </summary>
  private static WeaponData m_weaponData;
  private Action m_didTapClose;
  private UITexture[] m_rangeArray;

  private void DidTapLock()
  {
    Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0.0f);
    // 1 - Custody flips 0 to 1 and 1 to 0, so one tap sends the opposite of the current lock
    // state.
    this.StartCoroutine(this.SetCustody(WeaponDetails_View_Page01.m_weaponData.ID, 1 - WeaponDetails_View_Page01.m_weaponData.Custody));
  }

  private void DidTapClose()
  {
    Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0.0f);
    Action action = this.m_didTapClose;
    if (action != null)
      action();
    this.gameObject.SetActive(false);
    // Clears "DiagramElement", while Init fills the separate "Diagram" child.
    this.GetScript<DiagramGenerater>("DiagramElement").ClearParam();
  }

  public void Init(WeaponData wd, Action didTapClose)
  {
    // Prefers the inventory copy with the same ID, so an owned weapon shows the inventory's data.
    // When the weapon is not owned, the passed data is used instead.
    WeaponData weapon = BRARIVELApp.InventoryData.WeaponList.Find(i => i.ID == wd.ID) ?? wd;
    WeaponDetails_View_Page01.m_weaponData = weapon;
    this.GetScript<UILabel>("Lab_Name_Yomi").text = weapon.Furigana;
    this.GetScript<UILabel>("Lab_Name").text = weapon.Name;
    this.GetScript<UILabel>("Lab_Lv/Lab_score").text = weapon.LevelText;
    // Category and AttackElement index these name tables directly, so a value outside a table
    // throws here.
    this.GetScript<UILabel>("Lab_Type/Lab_score").text = GameDefine.cWeaponsTypeName[weapon.Category];
    this.GetScript<UILabel>("Lab_Elements/Lab_score").text = GameDefine.cFiveElementsName[weapon.AttackElement];
    this.GetScript<UILabel>("Lab_rarity/Lab_score").text = weapon.Rarity.NAME;
    this.GetScript<UILabel>("Lab_Cost/Lab_score").text = weapon.Cost.ToString();
    this.GetScript<UISprite>("Lab_rarity/Lab_score").spriteName = weapon.RarityFrameText;
    // The first skill slot defaults to "---" and the second to blank, so a weapon without skills
    // still shows a placeholder.
    this.GetScript<UILabel>("Lab_kouka01").text = "---";
    this.GetScript<UILabel>("Lab_kouka01_b").text = "---";
    this.GetScript<UILabel>("Lab_kouka02").text = string.Empty;
    this.GetScript<UILabel>("Lab_kouka02_b").text = string.Empty;
    if (weapon.Skills != null && weapon.Skills.Length != 0)
    {
      if (weapon.Skills[0] != null)
      {
        this.GetScript<UILabel>("Lab_kouka01").text = weapon.Skills[0].NAME;
        // Skill text stores line breaks as a literal backslash-n pair, and Replace turns them into
        // real newlines.
        this.GetScript<UILabel>("Lab_kouka01_b").text = weapon.Skills[0].DETAIL.Replace("\\n", "\n");
      }
      // The Length check keeps a one-skill array from being read at index 1.
      if (weapon.Skills.Length > 1 && weapon.Skills[1] != null)
      {
        this.GetScript<UILabel>("Lab_kouka02").text = weapon.Skills[1].NAME;
        this.GetScript<UILabel>("Lab_kouka02_b").text = weapon.Skills[1].DETAIL.Replace("\\n", "\n");
      }
    }
    if (weapon.JunkData != null)
    {
      this.GetScript<UILabel>("Lab_item_index").text = string.Empty;
      this.GetScript<UILabel>("Lab_item_name").text = weapon.JunkData.Name;
      this.GetScript<UISprite>("Item/icon").gameObject.SetActive(true);
      weapon.JunkData.SetAssetData(this.GetScript<UISprite>("Item/icon"));
    }
    else
      this.GetScript<UISprite>("Item/icon").gameObject.SetActive(false);
    TextureGetter.GetWeaponsTextureKari(weapon, this.GetScript<UITexture>("HeikiImage"), true);
    // ThroughWeapon shows only the passing marker, DontThroughWeapon shows both markers, and any
    // other value hides both. The ground check below follows the same rule.
    if (weapon.EnemySkyMoveType == GameDefine.EWeaponMoveType.ThroughWeapon)
    {
      this.GetScript<UISprite>("Circle_flightstop").gameObject.SetActive(false);
      this.GetScript<UISprite>("Circle_flightpassing").gameObject.SetActive(true);
    }
    else if (weapon.EnemySkyMoveType == GameDefine.EWeaponMoveType.DontThroughWeapon)
    {
      this.GetScript<UISprite>("Circle_flightstop").gameObject.SetActive(true);
      this.GetScript<UISprite>("Circle_flightpassing").gameObject.SetActive(true);
    }
    else
    {
      this.GetScript<UISprite>("Circle_flightstop").gameObject.SetActive(false);
      this.GetScript<UISprite>("Circle_flightpassing").gameObject.SetActive(false);
    }
    if (weapon.EnemyGrandMoveType == GameDefine.EWeaponMoveType.ThroughWeapon)
    {
      this.GetScript<UISprite>("Circle_grandstop").gameObject.SetActive(false);
      this.GetScript<UISprite>("Circle_grandpassing").gameObject.SetActive(true);
    }
    else if (weapon.EnemyGrandMoveType == GameDefine.EWeaponMoveType.DontThroughWeapon)
    {
      this.GetScript<UISprite>("Circle_grandstop").gameObject.SetActive(true);
      this.GetScript<UISprite>("Circle_grandpassing").gameObject.SetActive(true);
    }
    else
    {
      this.GetScript<UISprite>("Circle_grandstop").gameObject.SetActive(false);
      this.GetScript<UISprite>("Circle_grandpassing").gameObject.SetActive(false);
    }
    this.GetScript<UILabel>("Lab_Effect_01").gameObject.SetActive(false);
    this.GetScript<UILabel>("Lab_Effect_02").gameObject.SetActive(false);
    this.GetScript<UILabel>("Lab_Effect").gameObject.SetActive(false);
    // Effect labels appear only for a single-skill weapon: skill CN 1 or 403 shows Lab_Effect, 201
    // shows Lab_Effect_01 and 202 shows Lab_Effect_02. All three are hidden first so that a redraw
    // clears the previous one.
    if (weapon.Skills != null && weapon.Skills.Length == 1 && weapon.Skills[0] != null)
    {
      int sKILLCN = weapon.Skills[0].SKILL_CN;
      if (sKILLCN == 1 || sKILLCN == 403)
        this.GetScript<UILabel>("Lab_Effect").gameObject.SetActive(true);
      else if (weapon.Skills.Length == 1 && sKILLCN == 201)
        this.GetScript<UILabel>("Lab_Effect_01").gameObject.SetActive(true);
      else if (weapon.Skills.Length == 1 && sKILLCN == 202)
        this.GetScript<UILabel>("Lab_Effect_02").gameObject.SetActive(true);
    }
    // The end time is written once. UpdateRepairTime then fills the remaining-time label, and
    // Update repeats that every frame.
    this.GetScript<UILabel>("Lab_RepairTime/Lab_score_01").text = weapon.RepairEndTime;
    this.UpdateRepairTime();
    this.GetScript<UILabel>("Lab_Durable/Lab_score").text = weapon.MaxHP.ToString();
    this.GetScript<UILabel>("Lab_Defense/Lab_score").text = weapon.Armor.ToString();
    this.GetScript<UILabel>("Lab_Attack/Lab_score").text = weapon.Power.ToString();
    this.GetScript<UILabel>("Lab_RangeLimit/Lab_score").text = weapon.MaxRange.ToString();
    this.GetScript<UILabel>("Lab_Aim/Lab_score").text = weapon.Aim.ToString();
    this.GetScript<UILabel>("shojun_label").text = weapon.AimText;
    this.GetScript<UISprite>("PGM_weapon_level").spriteName = weapon.AssetLevelName;
    this.GetScript<Gogyo>("Gogyo").Init(weapon);
    // The more button appears only for developed weapons, and it is also handed to the book
    // component as its right arrow.
    this.GetScript<UIButton>("Btn_heiki_more").gameObject.SetActive(weapon.IsDeveloped);
    BookComponent bookComponent = WeaponDictionaly_Screen.SharedInstance.BookComponent;
    if (bookComponent != null)
    {
      bookComponent.buttonArrowRight = this.GetScript<UIButton>("Btn_heiki_more");
      bookComponent.SetOnClickRight();
    }
    EventDelegate.Set(this.GetScript<UIButton>("Btn_back_eject").onClick, new EventDelegate.Callback(this.DidTapClose));
    // Same inventory lookup as above, reduced to whether the weapon is owned. Unowned weapons get
    // no lock buttons.
    bool flag = BRARIVELApp.InventoryData.WeaponList.Find(i => i.ID == wd.ID) != null;
    this.GetScript<UIButton>("Btn_rock").gameObject.SetActive(flag);
    this.GetScript<UIButton>("Btn_rock_off").gameObject.SetActive(flag);
    // A locked weapon (Custody 1) places Btn_rock at (-230, 275). The Background child of
    // Btn_rock_off is shown under the same condition below.
    if (weapon.Custody == 1)
      this.GetScript<Transform>("Btn_rock").localPosition = (Vector3) new Vector2(-230f, 275f);
    this.GetScript<DiagramGenerater>("Diagram").ClearParam();
    this.GetScript<DiagramGenerater>("Diagram").SetParam(weapon.DiagramParam);
    // Any previous range prefab is destroyed before a new one is made, so repeated Init calls,
    // including the one after SetCustody, leave only one.
    if (this.m_range != null)
    {
      UnityEngine.Object.Destroy(this.m_range);
      this.m_range = null;
    }
    this.m_range = this.InstantiatePrefab(this.GetScript<Transform>("Range/rangebase").gameObject, "haichi__battle_range");
    this.m_range.GetComponent<Range>().Init(weapon);
    this.GetScript<Transform>("Btn_rock_off/Background").gameObject.SetActive(weapon.Custody == 1);
    // EventDelegate.Set replaces earlier handlers, so running Init again does not stack taps. Both
    // lock buttons go to DidTapLock.
    EventDelegate.Set(this.GetScript<UIButton>("Btn_rock_off").onClick, new EventDelegate.Callback(this.DidTapLock));
    EventDelegate.Set(this.GetScript<UIButton>("Btn_rock").onClick, new EventDelegate.Callback(this.DidTapLock));
    this.m_didTapClose = didTapClose;
  }

  private void Update()
  {
    // Skips while the page is inactive or before any Init has set the shared weapon.
    if (!this.gameObject.GetActive() || WeaponDetails_View_Page01.m_weaponData == null)
      return;
    this.UpdateRepairTime();
  }

  private void UpdateRepairTime()
  {
    string repairTimeText = WeaponDetails_View_Page01.m_weaponData.RepairTimeText;
    // An empty countdown hides the slash and the second score label instead of writing text into
    // them.
    if (!string.IsNullOrEmpty(repairTimeText))
    {
      this.GetScript<UILabel>("Lab_RepairTime/Lab_score_02").text = repairTimeText;
    }
    else
    {
      this.GetScript<UILabel>("Lab_RepairTime/Lab_slash").gameObject.SetActive(false);
      this.GetScript<UILabel>("Lab_RepairTime/Lab_score_02").gameObject.SetActive(false);
    }
  }

  private System.Collections.IEnumerator SetCustody(int id, int cus)
  {
    // Input stays locked for the whole request and is released before the result is checked, so a
    // failed request does not leave input blocked.
    LockInputManager.SharedInstance.IsLock = true;
    System.Collections.IEnumerator coroutine = APIHelper.ReqInventoryCustodyWeapon(new BRARIVEL.Net.Classes.Weapon[1]
    {
      new BRARIVEL.Net.Classes.Weapon() { ID = id, CUSTODY = cus }
    });
    yield return this.StartCoroutine(coroutine);
    LockInputManager.SharedInstance.IsLock = false;
    // After the nested coroutine finishes, its last yielded value is read as the success flag. On
    // false, the page keeps its current display.
    if (!(bool) coroutine.Current)
      yield break;
    // Redraws from the shared weapon. Init looks it up in the inventory again by ID, which picks
    // up a changed custody value if the request updated the inventory.
    this.Init(WeaponDetails_View_Page01.m_weaponData, this.m_didTapClose);
  }

  /// <summary>
  /// Destroys the range prefab this page created, after the base class has cleaned up.
  /// </summary>
  protected override void OnDestroy()
  {
    base.OnDestroy();
    if (this.m_range != null)
    {
      UnityEngine.Object.Destroy(this.m_range);
      this.m_range = null;
    }
  }
}
