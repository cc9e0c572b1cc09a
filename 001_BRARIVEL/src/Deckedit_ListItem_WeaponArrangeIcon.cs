/*
 * An icon for one weapon placed on a Deckedit_ListItem_WeaponArrange cell; Init binds it to that
 * cell, copies the cell's index and sets the icon sprite. Dragging it snaps to other cells within
 * 0.1 world units and previews the weapon's attack range on Deckedit_Panel_WeaponArrange. Dropping
 * it on an enabled cell asks the panel to create an icon there, clears every range highlight,
 * refreshes the panel and disables that cell.
 */
using UnityEngine;

public class Deckedit_ListItem_WeaponArrangeIcon : UIDragDropItem
{
	public int Index;
	private PlayerWeapons m_weapon;
	private Deckedit_ListItem_WeaponArrange m_grid;

	//------------------------------------------------------------
	//		プロパティ
	//------------------------------------------------------------
	public PlayerWeapons Weapon {
		get { return m_weapon; }
	}
	public int GridX {
		// Grid coordinates come from the bound cell, so Init must run before these are read.
		get { return m_grid.GridX; }
	}
	public int GridY {
		get { return m_grid.GridY; }
	}
	public SNodePos Node {
		get { return new SNodePos(m_grid.GridX, m_grid.GridY); }
	}
	//------------------------------------------------------------
	//		初期化
	//------------------------------------------------------------
	public void Init(PlayerWeapons weapon, Deckedit_ListItem_WeaponArrange item, System.Action<Deckedit_ListItem_WeaponArrangeIcon> didTapItem = null)
	{
		m_grid = item;
		Index = item.Index;
		m_weapon = weapon;
		m_didTapItem = didTapItem;
        UIBase ui = gameObject.AddComponent<UIBase>();
        ui.GetScript<UISprite>("icon").spriteName = IconStringMaker.MakeIconString(m_weapon);

		//仮使用用
		UIButton button = this.GetComponent<UIButton>();
		button.normalSprite = ui.GetScript<UISprite>("icon").spriteName;
        EventDelegate.Add(ui.GetScript<UIButton>(name).onClick, this.DidTapItem);
    }

	//------------------------------------------------------------
	//		ドラッグ開始。
	//------------------------------------------------------------
	static Deckedit_ListItem_WeaponArrangeIcon DraggingItem = null;
	protected override void StartDragging ()
	{

		// An icon without a weapon never starts a drag, so DraggingItem keeps pointing at the last
		// icon that did.
		if(m_weapon == null) {
			return;
		}

		DraggingItem = this;
		base.StartDragging ();
	}
	//------------------------------------------------------------
	//		ドラッグ移動
	//------------------------------------------------------------
	protected override void OnDragDropMove (Vector2 delta)
	{
		Vector2 tap = UICamera.lastTouchPosition;
		Vector2 result = UICamera.currentCamera.ScreenToWorldPoint(tap);
		gameObject.transform.position = new Vector3(result.x, result.y, transform.position.z);

		GameObject gridObj = Deckedit_Panel_WeaponArrange.SharedInstance.GetScript<UIGrid>("Grid").gameObject;
		var items = gridObj.GetComponentsInChildren<Deckedit_ListItem_WeaponArrange>(true);
		foreach(Deckedit_ListItem_WeaponArrange item in items) {
			float distance = Vector2.Distance(item.gameObject.transform.position, gameObject.transform.position);
			// Index is the origin cell's index, so the icon never snaps back onto its own cell,
			// and the first other cell in range wins.
			if( Index != item.Index && distance < 0.1f ) {
				gameObject.transform.position = item.gameObject.transform.position;
				{
					Deckedit_Panel_WeaponArrange panel = Deckedit_Panel_WeaponArrange.SharedInstance;
					panel.AttackRangeOpen(DraggingItem.Weapon, item.GridX, item.GridY);
				}
				break;
			}
		}
	}
	//------------------------------------------------------------
	//		ドラッグ終了
	//------------------------------------------------------------
	protected override void OnDragDropRelease (GameObject surface)
	{
		base.OnDragDropRelease (surface);
		if(surface == null) {
			return;
		}
		var item = surface.GetComponent<Deckedit_ListItem_WeaponArrange>();
		if( item == null ) {
			return;
		}
		// Disabled cells reject the drop and nothing changes.
		if( item.IsEnable == true ) {
            Deckedit_Panel_WeaponArrange panel = Deckedit_Panel_WeaponArrange.SharedInstance;
            panel.CreateIcon(item);

			GameObject gridObj = Deckedit_Panel_WeaponArrange.SharedInstance.GetScript<UIGrid>("Grid").gameObject;
			var items = gridObj.GetComponentsInChildren<Deckedit_ListItem_WeaponArrange>(true);
			foreach(Deckedit_ListItem_WeaponArrange item2 in items) {
				// This is the same reset as the panel's AttackRangeClose: each colour tween is
				// stopped before the colour is set, then every cell returns to its DefaultColor.
				if( item2.GetComponent<TweenColor>() != null ) {
					item2.GetComponent<TweenColor>().enabled = false;
				}
				item2.SetColor(item2.DefaultColor);
			}

            panel.UpdateDisp();

			// The target is disabled last, after the panel-wide UpdateDisp.
			item.IsEnable = false;
		}
	}

	//------------------------------------------------------------
	//		タップされたとき
	//------------------------------------------------------------
	private System.Action<Deckedit_ListItem_WeaponArrangeIcon> m_didTapItem;
	private void DidTapItem()
	{
		// The tap callback is optional and defaults to null in Init.
		if( m_didTapItem != null ) m_didTapItem(this);
	}
}
