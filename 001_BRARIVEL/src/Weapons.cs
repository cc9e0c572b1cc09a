/*
 * Defines the weapon stat class Weapons and its condition types, and provides three lookups of
 * base weapon data. The first reads the tm_weapon_info and tm_weapon_level_info parameter tables
 * by id. The second parses a comma-separated text resource under Data/Weapons, and the third
 * searches the master WEAPON list by CN. Condition holds a price and an item requirement;
 * DevelopmentCondition adds a description, and StrengtheningCondition entries form a list on each
 * Weapons. The table lookup matches rows on the id ORed with a fixed constant.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;

/// <summary>
/// 装備条件を表すクラス
/// </summary>
public class Condition
{
    public Condition() { }
    public int Price { get; set; }
    public int ItemNumber { get; set; }
    public string ItemName { get; set; }
}
/// <summary>
/// 強化条件を表すクラス
/// </summary>
public class StrengtheningCondition : Condition
{
    public StrengtheningCondition() { }
}
/// <summary>
/// 開発条件を表すクラス
/// </summary>
public class DevelopmentCondition : Condition
{
    public DevelopmentCondition() { }

    public string Description { get; set; }
}
/// <summary>
/// 兵器のスタンダード値
/// </summary>
public class Weapons
{
    //=== プロパティ ===
    /// <summary>兵器の名前</summary>
    public string Name { get; set; }
    /// <summary>兵器のレベル</summary>
    public int Lv { get; set; }
    /// <summary>最大耐久力</summary>
    public int MaxHP { get; set; }
    /// <summary>攻撃方法ID</summary>
    public EAttackID AttackID { get; set; }
    /// <summary>速さ</summary>
    public int Speed { get; set; }
    /// <summary>兵器のカテゴリー</summary>
    public GameDefine.EWeaponsType Type { get; set; }
    /// <summary>この兵器の属性</summary>
    public GameDefine.EFiveElements Elements { get; set; }
    /// <summary>対実装防御力</summary>
    public int Armor { get; set; }
    /// <summary>振り仮名</summary>
    public string Furigana { get; set; }
    /// <summary>命中確率</summary>
    public int HitProb { get; set; }
    /// <summary>兵器ID</summary>
    public EWeaponsID WeaponsID { get; set; }
    /// <summary>兵器配備に必要なコスト値</summary>
    public int Cost { get; set; }
    /// <summary>図鑑ナンバー</summary>
    public int PictureBookNumber { get; set; }
    /// <summary>スキル</summary>
    public string Skill { get; set; }

    /// <summary>国</summary>
    public string Country { get; set; }
    /// <summary>年</summary>
    public string Year { get; set; }
    /// <summary>開発条件</summary>
    public DevelopmentCondition DevelopmentCondition { get; set; }
    /// <summary>強化条件リスト</summary>
    private List<StrengtheningCondition> m_strengtheningConditionList = new List<StrengtheningCondition>();
	/// <summary>
	/// Exposes the list itself, which starts empty for each instance; GetWeaponsData adds to it
	/// directly.
	/// </summary>
	public List<StrengtheningCondition> StrengtheningConditionList{
		get{
			return m_strengtheningConditionList;
        }
	}
    /// <summary>解説テキストデータ</summary>
    public string Description { get; set; }

    /// <summary>
    /// 地上移動 - 敵
    /// </summary>
    public GameDefine.EWeaponMoveType AllyGrandMoveType { get; set; }

    /// <summary>
    /// 空中移動 - 敵
    /// </summary>
    public GameDefine.EWeaponMoveType AllySkyMoveType { get; set; }

    /// <summary>
    /// 地上移動 - 味方
    /// </summary>
    public GameDefine.EWeaponMoveType EnemyGrandMoveType { get; set; }

    /// <summary>
    /// 空中移動 - 味方
    /// </summary>
    public GameDefine.EWeaponMoveType EnemySkyMoveType { get; set; }

    //レアリティ
    public int Rarity { get; set; }
    //TMP_ID
    public int Tmp_Id { get; set; }
    //召喚武器ID
    public int SummonIndex { get; set; }
    //プレイヤー武器ID
    public int PlayerIndex { get; set; }
    /// <summary>
    /// PlayerWeapons declares its own EffType, which hides this one when accessed through a
    /// PlayerWeapons reference.
    /// </summary>
    public int EffType { get; set; }
	
    //データ取得
    public static int ConvertWeaponId(int weaponId)
    {
        // XOR with the constant clears its bits from an id that already has them, and sets them on
        // one that does not. Applying it twice therefore returns the input.
        return (weaponId ^ 9437184);
    }

    public static Weapons GetWeaponDataByTmp(int tmp_id)
    {
        tm_weapon_info_list[] tmWeaponInfo = BRARIVELApp.ParamManager.GetParam<tm_weapon_info>().items;
        tm_weapon_level_info_list[] tmWeaponLvInfo = BRARIVELApp.ParamManager.GetParam<tm_weapon_level_info>().items;

        // Returns null when either parameter table's items array is null.
        if (tmWeaponInfo == null || tmWeaponLvInfo == null) return null;
        
        // Both rows are matched on tmp_id ORed with the constant. Tmp_Id stores that combined
        // value, while WeaponsID keeps the plain tmp_id.
        tm_weapon_info_list weaponsByTmpId = Array.Find(tmWeaponInfo, i => (i.weapon_id == ( (int)tmp_id | 9437184 )) );
        tm_weapon_level_info_list weaponsLvByTmpId = Array.Find(tmWeaponLvInfo, i => ( i.weapon_id == ( (int)tmp_id | 9437184) ) );
        
        // Name, type, rarity and the Enemy* move types come from the info row. Level, HP, armor,
        // cost, attack and skill come from the level row. Ally* move types, Speed, Elements and
        // HitProb stay at their defaults.
        return  new Weapons()
        {
            Name = weaponsByTmpId.name,
            PictureBookNumber = weaponsByTmpId.book_id,
            Country = weaponsByTmpId.country,
            Description = weaponsByTmpId.desc,
            Type = (GameDefine.EWeaponsType)weaponsByTmpId.type,
            WeaponsID = (EWeaponsID)tmp_id,
            Year = weaponsByTmpId.year,
            DevelopmentCondition = new DevelopmentCondition(),
            Rarity = weaponsByTmpId.rarity,
            Furigana = weaponsByTmpId.furigana,
            EnemyGrandMoveType = (GameDefine.EWeaponMoveType)weaponsByTmpId.grand,
            EnemySkyMoveType = (GameDefine.EWeaponMoveType)weaponsByTmpId.sky,
            Tmp_Id = (int)tmp_id | 9437184,

            // weapons_lv_infoより取得する値
            Lv = weaponsLvByTmpId.lv,
            MaxHP = weaponsLvByTmpId.hp,
            Armor = weaponsLvByTmpId.armor,
            Cost = weaponsLvByTmpId.cost,
            AttackID = Util.GetEnum(weaponsLvByTmpId.attack_id, EAttackID.eAttack_A),
            Skill = weaponsLvByTmpId.skill_id.ToString()
        };
    }

    /// <summary>
    /// Loads the Resources text Data/Weapons/&lt;enum name of id&gt;. The first column of each row
    /// names the field and the following columns hold its values. Rows with unknown keys are
    /// ignored.
    /// </summary>
    public static Weapons GetWeaponsData(EWeaponsID id)
    {
        Weapons weapons = new Weapons();
        weapons.WeaponsID = id;
        // ID = PictureBook
        weapons.PictureBookNumber = (int)id;

        // テキスト読み込み
        string strPath = "Data/Weapons/" + id.ToString();
        TextAsset textAsset = Resources.Load(strPath) as TextAsset;
        // 行
        string[] strRow = textAsset.text.Trim().Split(new string[] { "\r\n" }, StringSplitOptions.None);

        foreach (string s in strRow)
        {
            // 列
            string[] strCol = s.Split(new char[] { ',' });

            switch (strCol[0])
            {
                case "名前":
                    weapons.Name = strCol[1];
                    break;

				case "Lv":
					weapons.Lv = Util.GetIntToString(strCol[1], 0);
					break;

                case "最大HP":
                    weapons.MaxHP = Util.GetIntToString(strCol[1], 0);
                    break;

                case "攻撃方法ID":
                    weapons.AttackID = Util.GetEnum(strCol[1], EAttackID.eAttack_A);
                    break;

                case "速さ":
                    weapons.Speed = Util.GetIntToString(strCol[1], 0);
                    break;

                case "種類":
                    weapons.Type = Util.GetEnum(strCol[1], GameDefine.EWeaponsType.eCannon);
                    break;

                case "属性":
                    // Element text that matches none of the six cases leaves Elements at its
                    // default.
                    switch (strCol[1])
                    {
                        case "木":
                            weapons.Elements = GameDefine.EFiveElements.eTree;
                            break;

                        case "火":
                            weapons.Elements = GameDefine.EFiveElements.eFire;
                            break;

                        case "土":
                            weapons.Elements = GameDefine.EFiveElements.eSoil;
                            break;

                        case "金":
                            weapons.Elements = GameDefine.EFiveElements.eGold;
                            break;

                        case "水":
                            weapons.Elements = GameDefine.EFiveElements.eWater;
                            break;

                        case "無":
                            weapons.Elements = GameDefine.EFiveElements.eNothing;
                            break;
                    }
                    break;

                case "装甲":
                    weapons.Armor = Util.GetIntToString(strCol[1], 0);
                    break;

                case "振り仮名":
                    // <br> markers in the furigana become newlines.
                    weapons.Furigana = strCol[1].Replace("<br>", "\n");
                    break;

                case "コスト":
                    weapons.Cost = Util.GetIntToString(strCol[1], 0);
                    break;

                case "製造国":
                    weapons.Country = strCol[1];
                    break;

                case "年":
                    weapons.Year = strCol[1];
                    break;

                case "開発条件":
                    // 開発条件設定
                    weapons.DevelopmentCondition = new DevelopmentCondition();
                    weapons.DevelopmentCondition.Description = strCol[1];
                    weapons.DevelopmentCondition.Price = Util.GetIntToString(strCol[2], 0);
                    weapons.DevelopmentCondition.ItemNumber = Util.GetIntToString(strCol[3], 0);
                    // Columns are description, price, item count and an optional fifth item name.
                    // With only four columns the item name falls back to the literal がらくた.
                    weapons.DevelopmentCondition.ItemName = strCol.Length == 5 ? strCol[4] : "がらくた";
                    break;

                case "強化条件":
                    // 強化条件設定
                    int strengtheningConditionSize = strCol.Length - 1;
                    // 3の倍数でなければ弾く
                    if (strengtheningConditionSize % 3 != 0) break;

                    for (int i = 0; i < strengtheningConditionSize / 3; ++i)
                    {
                        StrengtheningCondition sc = new StrengtheningCondition();
                        sc.Price = Util.GetIntToString(strCol[(1 + (i * 3))], 0);
                        sc.ItemNumber = Util.GetIntToString(strCol[(2 + (i * 3))], 0);
                        sc.ItemName = strCol[(3 + (i * 3))];
                        weapons.StrengtheningConditionList.Add(sc);
                    }
                    break;

                case "解説":
                    weapons.Description = strCol[1];
                    break;

                case "地上移動":
                    // Ground and sky move text fill only the Enemy* move types; the Ally* ones
                    // keep their defaults.
                    switch (strCol[1])
                    {
                        case "自由移動":
                            weapons.EnemyGrandMoveType = GameDefine.EWeaponMoveType.OnWeapon;
                            break;

                        case "通り抜け許可":
                            weapons.EnemyGrandMoveType = GameDefine.EWeaponMoveType.ThroughWeapon;
                            break;

                        case "通り抜け不可":
                            weapons.EnemyGrandMoveType = GameDefine.EWeaponMoveType.DontThroughWeapon;
                            break;
                    }
                    break;

                case "飛行移動":
                    switch (strCol[1])
                    {
                        case "自由移動":
                            weapons.EnemySkyMoveType = GameDefine.EWeaponMoveType.OnWeapon;
                            break;

                        case "通り抜け許可":
                            weapons.EnemySkyMoveType = GameDefine.EWeaponMoveType.ThroughWeapon;
                            break;

                        case "通り抜け不可":
                            weapons.EnemySkyMoveType = GameDefine.EWeaponMoveType.DontThroughWeapon;
                            break;
                    }
                    break;
            }
        }
		// No key in the file sets HitProb, so every weapon loaded this way gets 100.
		weapons.HitProb = 100;

		return weapons;
    }

    public static MstWeapon.List GetWeaponDetail(int cn)
    {
        // Linear search of the master WEAPON list that returns the first entry with a matching CN,
        // or null if there is none.
        foreach (MstWeapon.List wd in MasterDataManager.SharedInstance.Cache.WEAPON.LIST)
        {
            if (cn == wd.CN) return wd;
        }
        return null;
    }
}
