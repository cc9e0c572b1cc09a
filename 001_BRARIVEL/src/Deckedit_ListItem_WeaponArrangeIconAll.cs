/*
 * An icon for a weapon whose grid position is stored on the PlayerWeapons itself, and Init places
 * it in local space at 96 units per column and row. Dropping it on an enabled
 * Deckedit_ListItem_WeaponArrangeAll cell writes that cell's node into the weapon's Position and
 * has Deckedit_Panel_WeaponArrangeAll rebuild its list.
 */
using UnityEngine;

public class Deckedit_ListItem_WeaponArrangeIconAll : UIDragDropItem
{
	public int Index;
	private PlayerWeapons m_weapon;
	
	//------------------------------------------------------------
	//		プロパティ
	//------------------------------------------------------------
	public PlayerWeapons Weapon {
		get { return m_weapon; }
	}
	public SNodePos Node {
		get { return m_weapon.Position; }
	}
	//------------------------------------------------------------
	//		初期化
	//------------------------------------------------------------
	public void Init(PlayerWeapons weapon)
	{
		m_weapon = weapon;
        UIBase ui = gameObject.AddComponent<UIBase>();
        ui.GetScript<UISprite>("icon").spriteName = IconStringMaker.MakeIconString(m_weapon);

		//仮使用用
		UIButton button = this.GetComponent<UIButton>();
		button.normalSprite = ui.GetScript<UISprite>("icon").spriteName;

		// Example: column 2, row 1 places the icon at (192, 96, 0).
		transform.localPosition = new Vector3(96*m_weapon.Position.column, 96*m_weapon.Position.row, 0);
	}
	//------------------------------------------------------------
	//		ドラッグ終了
	//------------------------------------------------------------
	protected override void OnDragDropRelease (GameObject surface)
	{
		base.OnDragDropRelease(surface);
		if(surface == null) {
			return;
		}
		var item = surface.GetComponent<Deckedit_ListItem_WeaponArrangeAll>();
		if( item == null ) {
			return;
		}
		if( item.IsEnable == false ) {
			return;
		}

		// The position change lives on the weapon, not on this icon, and UpdateList redraws from
		// the new value.
		DraggingItem.Weapon.Position = item.Node;
		Deckedit_Panel_WeaponArrangeAll panel = Deckedit_Panel_WeaponArrangeAll.SharedInstance;
        panel.UpdateList();
	}
	//------------------------------------------------------------
	//		ドラッグ開始。
	//------------------------------------------------------------
	static Deckedit_ListItem_WeaponArrangeIconAll DraggingItem = null;
	protected override void StartDragging ()
	{
		DraggingItem = this;
		base.StartDragging ();
	}
}
