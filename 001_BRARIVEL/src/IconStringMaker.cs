/*
 * Builds sprite names for rarity, element, race, type and portrait icons by appending a
 * zero-padded number from a Majin, Weapons or PlayerWeapons to a fixed prefix. Rarity, element and
 * race numbers use two digits and portraits use three, so 7 becomes "07" or "007". Weapon
 * portraits first map the picture-book number through Battle.ConvertWeaponID2IconID. Every method
 * is static and keeps no state.
 */
using UnityEngine;

public class IconStringMaker
{
    static readonly string RARITY_TXT_PREFIX = "icon_rarity_txt_";
    static readonly string RARITY_PREFIX = "icon_rarity_";
    static readonly string MAJIN_ICON_PREFIX = "icon_majin_";
    static readonly string WEAPON_ICON_PREFIX = "icon_player_0_hk_";
    static readonly string WEAPON_Enemy_ICON_PREFIX = "icon_teki_hk_";
    /// <summary>
    /// Shared by race and type icons, which differ only in how many digits they pad to.
    /// </summary>
    static readonly string MAJIN_RACE_ICON_PREFIX = "icon_player_1_mj_";
    static readonly string ELEMENT_ICON_PREFIX = "icon_element_";

    public static string MakeRarityTxtIconString(Weapons w)
    {
        // Text rarity icons are one-based: Rarity 0 gives "icon_rarity_txt_01", while
        // MakeRarityIconString uses the raw value.
        return string.Format(RARITY_TXT_PREFIX + "{0:D2}", (int)w.Rarity+1);
    }
    /// <summary>
    /// Formats the given number as is: 3 gives "icon_rarity_03".
    /// </summary>
    public static string MakeRarityIconString(int itemId)
    {
        return string.Format(RARITY_PREFIX + "{0:D2}", (int)itemId);
    }

    public static string MakeRarityIconString(Majin majin)
    {
        return string.Format(RARITY_PREFIX + "{0:D2}", (int)majin.Rarity);
    }

    public static string MakeRarityIconString(Weapons w)
    {
        return string.Format(RARITY_PREFIX + "{0:D2}", (int)w.Rarity);
    }

    public static string MakeElementIconString(Weapons w)
    {
        return string.Format(ELEMENT_ICON_PREFIX + "{0:D2}", (int)w.Elements);
    }

    public static string MakeElementIconString(Majin majin)
    {
        return string.Format(ELEMENT_ICON_PREFIX + "{0:D2}", (int)majin.Elements);
    }

    public static string MakeRaceIconString(Majin majin)
    {
        return string.Format(MAJIN_RACE_ICON_PREFIX + "{0:D2}", (int)majin.Race);
    }

    /// <summary>
    /// Type uses one digit, e.g. type 1 gives "icon_player_1_mj_1"; eBiped (type 0) gets a trailing "0", so it
    /// has two.
    /// </summary>
    public static string MakeTypeIconString(Majin majin)
    {
        // D1 sets a minimum of one digit, so values of 10 or more keep all their digits.
        var type = string.Format(MAJIN_RACE_ICON_PREFIX + "{0:D1}", (int)majin.Type);
        if (majin.Type == GameDefine.EMajinType.eBiped)
        {
            type += "0";
        }
        return type;
    }

    public static string MakeIconString(Majin majin)
    {
        // Example: picture-book number 5 gives "icon_majin_005"; numbers above 999 keep every
        // digit.
        return string.Format(MAJIN_ICON_PREFIX + "{0:D3}", (int)majin.PictureBookNumber);
    }

    public static string MakeIconString(PlayerWeapons pw)
    {
        return string.Format(WEAPON_ICON_PREFIX + "{0:D3}", (int)Battle.ConvertWeaponID2IconID(pw.PictureBookNumber));
    }

    public static string MakeIconString(Weapons pw)
    {
        return string.Format(WEAPON_ICON_PREFIX + "{0:D3}", (int)Battle.ConvertWeaponID2IconID(pw.PictureBookNumber));
    }

    public static string MakeIconString(Weapons pw,int id)
    {
        // The id is placed into the name as the player slot: id 1 and icon number 12 give
        // "icon_player_1_hk_012".
        return string.Format("icon_player_" + id + "_hk_{0:D3}", (int)Battle.ConvertWeaponID2IconID(pw.PictureBookNumber));
    }

    public static string MakeEnemyIconString(Weapons pw)
    {
        // Uses the same icon number as the player version, but with the enemy prefix.
        return string.Format(WEAPON_Enemy_ICON_PREFIX + "{0:D3}", (int)Battle.ConvertWeaponID2IconID(pw.PictureBookNumber));
    }

}
