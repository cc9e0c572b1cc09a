/*
 * Extends the Weapons stats with per-battle state such as current HP, board position, repair and
 * sale data, and coop flags. Instances are built in three ways: by copying an existing Weapons, by
 * converting a WeaponData, or by converting an enemy deck entry from the cached battle response.
 * The copy constructor also reads sale and repair values from the tm_weapon_level_info parameter
 * table. The WeaponData path builds on a blank Weapons, so that lookup runs with the default
 * WeaponsID before the real values are assigned over it.
 */
using UnityEngine;
using System;

using BRARIVEL;
using BRARIVEL.Net;

public class PlayerWeapons : Weapons
{
    public WeaponData BRARIVELWeaponData;

    public PlayerWeapons(Weapons w)
    {
        Armor = w.Armor;
        AttackID = w.AttackID;
        Cost = w.Cost;
        Elements = w.Elements;
        Furigana = w.Furigana;
        HitProb = w.HitProb;
        Lv = w.Lv;
        MaxHP = w.MaxHP;
        Name = w.Name;
        PictureBookNumber = w.PictureBookNumber;
        Speed = w.Speed;
        Type = w.Type;
        WeaponsID = w.WeaponsID;
        Skill = w.Skill;
        Country = w.Country;
        Year = w.Year;
        DevelopmentCondition = new DevelopmentCondition();
        DevelopmentCondition = w.DevelopmentCondition;
        Description = w.Description;
        AllySkyMoveType = w.AllySkyMoveType;
        AllyGrandMoveType = w.AllyGrandMoveType;
        EnemySkyMoveType = w.EnemySkyMoveType;
        EnemyGrandMoveType = w.EnemyGrandMoveType;
        EffType = w.EffType;
        CoopBroken = false;

        tm_weapon_level_info_list[] weaponLvInfo = BRARIVELApp.ParamManager.GetParam<tm_weapon_level_info>().items;
        // The level row is matched on the weapon id ORed with a fixed constant, the same form
        // Weapons.GetWeaponDataByTmp uses.
        tm_weapon_level_info_list tmpWeaponLvInfo = Array.Find(weaponLvInfo,i => ( i.weapon_id == ((int)this.WeaponsID | 9437184) )  );

        this.SellingItem = tmpWeaponLvInfo.sale_item;
        this.SellingPrice = tmpWeaponLvInfo.sale_value;
        this.RepairEndTime = tmpWeaponLvInfo.repair_end_time;
        this.RepairTime = tmpWeaponLvInfo.repair_time;

    }

    public int Acquisition { get; set; }

    public int CurrentHP { get; set; }

    public SNodePos Position { get; set; }

    /// <summary>
    /// 修理にかかる時間 (最大値)
    /// </summary>
    public string RepairTime { get; set; }

    /// <summary>
    /// 修理終了予定時間
    /// </summary>
    public string RepairEndTime { get; set; }

    /// <summary>
    /// 売却時の金額
    /// </summary>
    public int SellingPrice { get; set; }

    public int SellingItem { get; set; }
    /// <summary>
    /// 撃破されない(コープ)
    /// </summary>
    public bool Protect { get; set; }
    /// <summary>
    /// DropInfo(コープ)
    /// </summary>
    public int DropInfo { get; set; }

    public int EffType { get; set; }

    public bool CoopBroken { get; set; }

    public PlayerWeapons Clone()
    {
        // The constructor copies only the Weapons fields. Runtime state such as HP, position and
        // repair times is copied here, while Protect, DropInfo and BRARIVELWeaponData are not.
        return new PlayerWeapons(this)
        {
            Acquisition = this.Acquisition,
            CurrentHP = this.CurrentHP,
            Position = this.Position,
            RepairTime = this.RepairTime,
            RepairEndTime = this.RepairEndTime
        };
    }
	public static PlayerWeapons GetPlayerWeaponsByWeaponData(WeaponData w, bool bPlayer = true)
	{
        Weapons weapons = new Weapons();
        PlayerWeapons playerWeapons = new PlayerWeapons(weapons);

        playerWeapons.Armor = w.Armor;
        playerWeapons.Cost = w.Cost;
        playerWeapons.CurrentHP = w.MaxHP;
        // The element is converted from the server's defence element through GameDefine, and
        // HitProb is taken from Aim.
        playerWeapons.Elements = GameDefine.GetServerElement2ClientElement(w.DeffenceElement);
        playerWeapons.Furigana = w.Furigana;
        playerWeapons.HitProb = w.Aim;
        playerWeapons.Lv = w.Lv;
        playerWeapons.MaxHP = w.MaxHP;
        playerWeapons.Name = w.Name;
        playerWeapons.Type = (GameDefine.EWeaponsType)w.Category;
        playerWeapons.WeaponsID = (EWeaponsID)w.ID;
        playerWeapons.Skill = string.Empty;
		playerWeapons.DevelopmentCondition = new DevelopmentCondition();
        playerWeapons.Description = w.Detail;

        // For a non-player side the ally and enemy move types are swapped, so Ally* receives the
        // data's Enemy* values and Enemy* receives the Ally* values.
        if (bPlayer)
        {
            playerWeapons.AllySkyMoveType = w.AllySkyMoveType;
            playerWeapons.AllyGrandMoveType = w.AllyGrandMoveType;
            playerWeapons.EnemySkyMoveType = w.EnemySkyMoveType;
            playerWeapons.EnemyGrandMoveType = w.EnemyGrandMoveType;
        }
        else
        {
            playerWeapons.AllySkyMoveType = w.EnemySkyMoveType;
            playerWeapons.AllyGrandMoveType = w.EnemyGrandMoveType;
            playerWeapons.EnemySkyMoveType = w.AllySkyMoveType;
            playerWeapons.EnemyGrandMoveType = w.AllyGrandMoveType;
        }

        // Keeps the source WeaponData reference alongside the copied stats.
        playerWeapons.BRARIVELWeaponData = w;
        playerWeapons.EffType = w.AtkEffectType;
        playerWeapons.CoopBroken = false;

		return playerWeapons;
	}

    public static PlayerWeapons GetWeaponsByEnemyWeaponData(BRARIVEL.Net.ResBattle.EnemyDeck.DeckWeapon enemyWeapon)
    {
        // Looks up the enemy weapon's info by CN in the cached battle response, then builds a base
        // weapon from its BASE_CN before applying the overrides.
        ResBattle.WeaponInfo enemyWeaponInfo = NetworkManager.ResponseCache.BATTLE.GetEnemyWeaponInfo(enemyWeapon.CN);
        WeaponData eWeaponData = new WeaponData(enemyWeaponInfo.BASE_CN);
        // Called with the default bPlayer, so the data's own ally and enemy move types are kept
        // unswapped.
        PlayerWeapons playerWeapons = GetPlayerWeaponsByWeaponData(eWeaponData);
        // CurrentHP was set from the base MaxHP and is updated to the overridden HP below.
        playerWeapons.Rarity = enemyWeaponInfo.RARITY;

        // HP調整
        playerWeapons.MaxHP = enemyWeaponInfo.HP;
        playerWeapons.CurrentHP = enemyWeaponInfo.HP;

        // 防御力調整
        playerWeapons.Armor = enemyWeaponInfo.DEF;

        // 命中率調整
        playerWeapons.HitProb = enemyWeaponInfo.AIM;

        playerWeapons.PlayerIndex = -1;

        // DropInfo keeps the deck entry's NO for this enemy weapon.
        playerWeapons.DropInfo = enemyWeapon.NO;

        return playerWeapons;
    }

}
