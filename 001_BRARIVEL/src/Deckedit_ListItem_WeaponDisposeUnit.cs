/*
 * One entry of the unit list beside the dispose grid, built from a DeckeditUnitData. Init loads
 * its icon texture asynchronously and sets its level, break and element sprites. Dragging follows
 * the touch and snaps onto the nearest enabled, empty node from Deckedit_View_WeaponDispose.
 * Releasing on such a node assigns the unit's NodeIndex to it and refreshes the view's list and
 * display. Taps go to the callback given to Init.
 */
using UnityEngine;

public class Deckedit_ListItem_WeaponDisposeUnit : UIDragDropItem
{
	public int Index;
    private System.Action<Deckedit_ListItem_WeaponDisposeUnit> m_didTap = null;
	private PlayerWeapons m_weapon;
	private Deckedit_ListItem_WeaponArrange m_grid;
    private System.Action<Deckedit_ListItem_WeaponArrangeIcon> m_didTapItem = null;
    /// <summary>
    /// Static and shared by all unit entries; it is set when a drag starts and read on release.
    /// </summary>
    static Deckedit_ListItem_WeaponDisposeUnit DraggingItem = null;
    private UIBase m_ui;


    private DeckeditUnitData m_unit;
    public DeckeditUnitData UnitData {
        get
        {
            return m_unit;
        }
    }
    
	//------------------------------------------------------------
	//		プロパティ
	//------------------------------------------------------------

	public PlayerWeapons Weapon {
		get { return m_weapon; }
	}
	public int GridX {
		get { return m_grid.GridX; }
	}
	public int GridY {
		get { return m_grid.GridY; }
	}
	public SNodePos Node {
		get { return new SNodePos(m_grid.GridX, m_grid.GridY); }
	}

	//------------------------------------------------------------
	//		クリック／ドラッグ処理
	//------------------------------------------------------------
    public void Init(DeckeditUnitData unit, System.Action<Deckedit_ListItem_WeaponDisposeUnit> didTap)
	{
        // m_ui must exist before the sprite lookups below and before the asset callback fires.
        m_ui = gameObject.AddComponent<UIBase>();
        m_unit = unit;
		m_didTap = didTap;
        
	    BRARIVEL.WeaponData weaponData = unit.WeaponData;

        AssetBundleManager.GetAsset(weaponData.AssetIconPath + weaponData.AssetIconName, (asset, isError) =>
        {

            // Skips the texture assignment if this entry was destroyed before the asset arrived
            // (Unity's overloaded ==); on an error the icon keeps its current texture.
            if (this == null)
                return;

            if (isError)
                return;

            UITexture iconTex = (asset as GameObject).GetComponent<UITexture>();
            m_ui.GetScript<UITexture>("PGM_unit_icon").mainTexture = iconTex.mainTexture;
        }, true);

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

        EventDelegate.Add(m_ui.GetScript<UIButton>(name).onClick, this.DidTapItem);
	}

    public void UpdateDisp()
    {

    }

	//------------------------------------------------------------
	//		ドラッグ開始。
	//------------------------------------------------------------
	protected override void StartDragging ()
	{
	    // Unlike the node drag, there is no enabled or unit check here, so every entry can be
	    // dragged.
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
		// The Vector2 converts implicitly to a Vector3 with z 0.
		Vector3 world = UICamera.currentCamera.ScreenToWorldPoint(touch);

		gameObject.transform.position = new Vector3(world.x, world.y, 0);


	    var mm = Deckedit_View_WeaponDispose.SharedInstance.GetNodeDataFromNear(world);
	    if (mm == null) {
	        return;
	    }
	    if (mm.IsEnable == false) {
	        return;
	    }

	    // An occupied node does not capture the drag, so the entry stays under the finger while
	    // over it.
	    if( mm.UnitData != null )
	    {
	        return;
	    }
		gameObject.transform.position = mm.gameObject.transform.position;
	}

    /// <summary>
    /// ノードオブジェクトを近隣から探して返す
    /// </summary>
    GameObject GetNearNodeObject(Vector3 pos)
    {
        Deckedit_ListItem_WeaponDisposeNode[] items = Deckedit_View_WeaponDispose.SharedInstance.transform.GetComponentsInChildren<Deckedit_ListItem_WeaponDisposeNode>();

        foreach (Deckedit_ListItem_WeaponDisposeNode item in items)
        {
            // Returns the first node whose centre is within 0.1 world units of pos, measured in
            // 3D, or null when none is.
            if ((item.gameObject.transform.position - pos).magnitude > 0.1f)
            {
                continue;
            }
            return item.gameObject;
        }
        return null;
    }

	protected override void OnDragDropRelease(GameObject surface)
	{
        base.OnDragDropRelease(surface);
        if (surface == null)
        {
            return;
        }
        Deckedit_ListItem_WeaponDisposeNode item = surface.GetComponent<Deckedit_ListItem_WeaponDisposeNode>();
        if (item == null)
        {
            return;
        }

        if (item.IsEnable == false)
        {
            return;
        }

	    // Only an empty enabled node accepts the unit. Drops elsewhere change nothing and do not
	    // refresh the view, and no attack nodes are shown here.
	    if (item.UnitData == null) {
            DraggingItem.UnitData.NodeIndex = item.Index;
            Deckedit_View_WeaponDispose.SharedInstance.UpdateList();
            Deckedit_View_WeaponDispose.SharedInstance.UpdateDisp();
		}
    }

	//------------------------------------------------------------
	//		タップされたとき
	//------------------------------------------------------------
    private void DidTapItem()
    {
		// The tap callback is optional; a null passed to Init makes taps do nothing.
		if( m_didTap != null ) m_didTap(this);
    }
}
