/*
 * One node of the weapon dispose grid: its flat index, eight nodes per row, fixes its grid
 * position and whether units may be placed on it (column 4 or higher). The unit on a node is not
 * stored here; it is looked up from Deckedit_View_WeaponDispose by index. UpdateDisp draws the
 * overlay and, when a unit is present, its icon, level, break and element sprites. An occupied
 * enabled node can be dragged. Releasing it on the temporary area or on a unit list item takes the
 * unit off the grid, and releasing it on an enabled empty node moves it there.
 */
using UnityEngine;

public class Deckedit_ListItem_WeaponDisposeNode : UIDragDropItem
{
	bool isEnable;
    bool isLimit;
    private UIBase m_ui;
    private DeckeditUnitData m_unit;
	private SNodePos m_node;
	private int m_index;
    private System.Action<Deckedit_ListItem_WeaponDisposeNode> m_didTap = null;
    static Deckedit_ListItem_WeaponDisposeNode DraggingItem = null;

	//------------------------------------------------------------
	//		プロパティ
	//------------------------------------------------------------
	public DeckeditUnitData UnitData {
		get {
            // Looked up on every read, so it follows the view's current assignment.
            return Deckedit_View_WeaponDispose.SharedInstance.GetUnitDataFromNodeIndex(Index);
		}
	}
	public bool IsEnable {
		get { return isEnable; }
		set {
			isEnable = value;
		}
	}
	public bool IsSelect {
		set {
            m_ui.GetScript<UISprite>("Checkmark").gameObject.SetActive(value);
		}
	}
	public int Index {
		get { return m_index; }
	}
	public int GridX {
		// Example: index 19 gives column 3, row 2, and Init leaves that node disabled since 3 < 4.
		get { return (m_index%8); }
	}
	public int GridY {
		get { return (m_index/8); }
	}
	public SNodePos Position {
		get { return m_node; }
	}
	public Color DefaultColor {
		get {
			if( IsEnable == true )
				return new Color(0.0f, 0.0f, 0.0f, 0.0f);
			else 
                return new Color(0.0f, 0.0f, 0.0f, 0.5f);
		}
	}
	//------------------------------------------------------------
	//		初期化
	//------------------------------------------------------------
	public void Init(int index, System.Action<Deckedit_ListItem_WeaponDisposeNode> didTap = null)
	{
        // Init creates m_ui, so IsSelect, SetColor and UpdateDisp must only be called after Init.
        m_ui = gameObject.AddComponent<UIBase>();
		m_index = index;
		m_didTap = didTap;
		
		m_node = new SNodePos(GridX, GridY);
		// Set only from the column here, not from occupancy; UpdateDisp and the drag code check
		// UnitData separately.
		IsEnable = ( GridX>=4 );

        UpdateDisp();
	}
	//------------------------------------------------------------
	//		状態更新
	//------------------------------------------------------------
	public void UpdateDisp()
	{
        if (IsEnable)
        {
            m_ui.GetScript<UITexture>("Texture").color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            m_ui.GetScript<UISprite>("EnableIcon").gameObject.SetActive(true);
        }
		else {
            m_ui.GetScript<UITexture>("Texture").color = new Color(0.0f, 0.0f, 0.0f, 0.5f);
            m_ui.GetScript<UISprite>("EnableIcon").gameObject.SetActive(false);
		}


	    DeckeditUnitData unit = UnitData;

	    if(unit != null) {
            m_ui.GetScript<UISprite>("EnableIcon").gameObject.SetActive(false);
            m_ui.GetScript<UITexture>("PGM_unit_icon").gameObject.SetActive(true);
	        
	        BRARIVEL.WeaponData weaponData = unit.WeaponData;

            AssetBundleManager.GetAsset(weaponData.AssetIconPath + weaponData.AssetIconName, (asset, isError) =>
            {
                // Unity's overloaded == makes this true once the node is destroyed, so a late
                // asset load does nothing; on an error the previous texture stays.
                if (this == null)
                    return;

                if (isError)
                    return;

                UITexture iconTex = (asset as GameObject).GetComponent<UITexture>();
                m_ui.GetScript<UITexture>("PGM_unit_icon").mainTexture = iconTex.mainTexture;
            }, true);

            // Level 0 hides the level sprite instead of setting a sprite name for it.
            if (weaponData.Lv == 0)
            {
                m_ui.GetScript<UISprite>("PGM_weapon_level").gameObject.SetActive(false);
            }
            else
            {
                m_ui.GetScript<UISprite>("PGM_weapon_level").gameObject.SetActive(true);
                m_ui.GetScript<UISprite>("PGM_weapon_level").spriteName = weaponData.AssetLevelName;
            }
            m_ui.GetScript<UISprite>("PGM_break").gameObject.SetActive(weaponData.IsRepairing);
            m_ui.GetScript<UISprite>("PGM_element").spriteName = weaponData.AssetElementName;
	    }
	    else {
            m_ui.GetScript<UITexture>("PGM_unit_icon").gameObject.SetActive(false);
	    }
	}


	//------------------------------------------------------------
	//		色設定
	//------------------------------------------------------------
	public void SetColor(Color col)
	{
        m_ui.GetScript<UITexture>("Texture").color = col;
	}
	//------------------------------------------------------------
	//		クリック／ドラッグ処理
	//------------------------------------------------------------
	private void OnClick()
	{
		if( m_didTap != null ) m_didTap(this);
	}
    /// <summary>
    /// Decides whether a drop takes the unit off the grid. It returns true for the object named
    /// PGM_temporary or any Deckedit_ListItem_WeaponDisposeUnit, and false for null and everything
    /// else.
    /// </summary>
    bool IsRelease ( GameObject surface )
    {
        if( surface == null ) {
            return false;
        }

        if(surface.name == "PGM_temporary") {
            return true;
        }

        Deckedit_ListItem_WeaponDisposeUnit unitItem = surface.GetComponent<Deckedit_ListItem_WeaponDisposeUnit>();
        if(unitItem != null) {
            return true;
        }

	    return false;
    }

    protected override void StartDragging()
    {
        // Disabled nodes and nodes without a unit never start a drag.
        if (IsEnable == false) {
            return;
        }
        if (UnitData == null) {
            return;
        }

	    base.StartDragging();
	    DraggingItem = this;
	}

	protected override void OnDragDropStart()
	{
        UIPanel panel = this.gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            Destroy(panel);
        }
        base.OnDragDropStart();

        Deckedit_Screen_Edit.SharedInstance.InstantiatePrefab(this.gameObject, "fx_btl_deck_icon_catch");
	}

	protected override void OnDragDropMove(Vector2 delta)
	{
		Vector2 touch = UICamera.lastTouchPosition;
		Vector3 touch3 = new Vector3(touch.x, touch.y, 0);
		Vector3 world = UICamera.currentCamera.ScreenToWorldPoint(touch3);

		// Follows the touch at z 0. The node snaps onto the nearest node from the view only if
		// that node is enabled and empty; otherwise it stays under the finger.
		gameObject.transform.position = new Vector3(world.x, world.y, 0);

	    var mm = Deckedit_View_WeaponDispose.SharedInstance.GetNodeDataFromNear (world);
	    if (mm == null) {
	        return;
	    }
	    if (mm.IsEnable == false) {
	        return;
	    }
	    if (mm.UnitData != null) {
	        return;
	    }
	    gameObject.transform.position = mm.gameObject.transform.position;
	}

    protected override void OnDragDropRelease(GameObject surface)
    {
        // Attack nodes are hidden first, so they are cleared even when the drop lands nowhere.
        Deckedit_View_WeaponDispose.SharedInstance.HideAttackNode();

        base.OnDragDropRelease(surface);
        if (surface == null)
        {
            return;
        }
        if ( IsRelease(surface) ) {
	        DeckeditUnitData item = DraggingItem.UnitData;
	        if (item != null) {
	            // NodeIndex -1 is the value used to take the unit off the grid.
	            item.NodeIndex = -1;
	        }

	    }
	    else {
            var item = surface.GetComponent<Deckedit_ListItem_WeaponDisposeNode>();
            // Drops on disabled or occupied nodes, or on other objects, change no assignment but
            // still reach the refresh below.
            if (item != null && item.IsEnable && item.UnitData == null)
            {
                DeckeditUnitData unit = DraggingItem.UnitData;
                if (unit != null) {
                    unit.NodeIndex = item.Index;
                }
                Deckedit_View_WeaponDispose.SharedInstance.ShowAttackNode(unit, unit.NodeIndex);
		    }
		}
        // Reached on every drop that has a surface; a null surface returns early and skips this
        // refresh.
        Deckedit_View_WeaponDispose.SharedInstance.UpdateList();
        Deckedit_View_WeaponDispose.SharedInstance.UpdateDisp();
    }
}
