/*
 * Development-tree view of a weapon: WeaponData plus a screen position and the recipe whose
 * WEAPON_CN matches this CN.
 */
using UnityEngine;

/// <summary>
/// 開発ツリー画面用のデータクラス.
/// </summary>
public class WeaponDevelopTreeData : BRARIVEL.WeaponData
{
	private BRARIVEL.Net.Master.MstWeapon.Recipe m_recipe;

    public Vector2 pos = new Vector2();

    public WeaponDevelopTreeData(int cn)
        : base(cn)
    {
		// Searched in the cached master recipes. Recipe stays null when none matches, which
		// DevelopTreeNode checks.
		m_recipe = System.Array.Find( BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.WEAPON.RECIPE, r => r.WEAPON_CN == CN);
	}

	/// <summary>
	/// 開発の情報
	/// </summary>
	public BRARIVEL.Net.Master.MstWeapon.Recipe Recipe
	{
		get { return m_recipe; }
	}

	/// <summary>
	/// 系統名
	/// </summary>
	public string FamilyName
	{
		get { return m_family.NAME; }
	}
}
