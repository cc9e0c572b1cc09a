/*
 * Fills a weapon info menu from a BRARIVEL.WeaponData: the diagram, rarity sprite, name, HP,
 * armour, power, level text and cost. It keeps the weapon so the details button can open its full
 * entry.
 */
using UnityEngine;

public class Deckedit_Menu_WeaponInfo : UIBase
{
	BRARIVEL.WeaponData m_weapon;
	
	//-------------------------------------------------------------
	//		情報を表示
	//-------------------------------------------------------------
	public void UpdateInfo(PlayerWeapons weapon)
	{
	}
	public void UpdateInfo(BRARIVEL.WeaponData weapon)
	{
		m_weapon = weapon;
        this.GetScript<DiagramGenerater>("Diagram").ClearParam();
        this.GetScript<DiagramGenerater>("Diagram").SetParam(weapon.DiagramParam);
        this.GetScript<UISprite>("Lab_rarity").spriteName = weapon.AssetRarityName;
        this.GetScript<UILabel>("Lab_name").text = weapon.Name;
        this.GetScript<UILabel>("lab_tai").text = weapon.MaxHP.ToString();
        this.GetScript<UILabel>("lab_bou").text = weapon.Armor.ToString();
        this.GetScript<UILabel>("lab_kou").text = weapon.Power.ToString();
        this.GetScript<UILabel>("Lab_Lv/score").text = weapon.LevelText;
        this.GetScript<UILabel>("Lab_cost/score").text = weapon.Cost.ToString();

        EventDelegate.Add(this.GetScript<UIButton>("button_syousai").onClick, this.DidTapDetails);
	}
	private void DidTapDetails()
	{
        // Opens the detail view for the weapon passed to the most recent UpdateInfo; the close
        // callback does nothing.
        WeaponDictionaly_Screen.OpenWeaponDetail(m_weapon, () =>
        {
			
		});
	}
}
