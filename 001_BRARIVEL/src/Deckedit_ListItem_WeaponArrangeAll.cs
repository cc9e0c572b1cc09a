/*
 * Each instance is one cell of a weapon grid whose flat index runs eight cells to a row, and a
 * cell can hold one PlayerWeapons shown as an icon. A cell accepts drops (IsEnable) only in column
 * 4 or higher while it is empty, and UpdateDisp recomputes this whenever the weapon changes. A
 * drag starts only from an occupied cell and is tracked in the shared static DraggingItem. While
 * dragging, the cell snaps to nearby cells and previews the attack range through
 * Deckedit_Panel_WeaponArrangeAll. Releasing on an enabled cell moves the weapon there.
 */
using UnityEngine;

public class Deckedit_ListItem_WeaponArrangeAll : UIDragDropItem
{
	bool isEnable;
    private UIBase m_ui;
	private int m_index;
	private PlayerWeapons m_weapon;
	private System.Action<Deckedit_ListItem_WeaponArrangeAll> m_didTapItem = null;
    /// <summary>
    /// Static, so one drag is tracked across all cells; it is set in StartDragging and read by the
    /// move and release handlers.
    /// </summary>
    static Deckedit_ListItem_WeaponArrangeAll DraggingItem = null;
	
	//------------------------------------------------------------
	//		プロパティ
	//------------------------------------------------------------
	public PlayerWeapons Weapon {
		get { return m_weapon; }
		set { m_weapon = value; UpdateDisp(); }
	}
	public SNodePos Node {
		get { return new SNodePos(GridX, GridY); }
	}
	public bool IsEnable {
		get { return isEnable; }
		// isEnable is stored before SetColor because DefaultColor reads it, so the overlay colour
		// and the EnableIcon always match the new value.
		set {
            isEnable = value;
            SetColor(DefaultColor);
            m_ui.GetScript<UISprite>("EnableIcon").gameObject.SetActive(isEnable);
		}
	}
	public int Index {
		get { return m_index; }
	}
	public int GridX {
		// Column from the flat index: index 13 gives 13%8 = 5, and GridY gives 13/8 = 1, so the
		// cell is (5,1).
		get { return (m_index%8); }
	}
	public int GridY {
		get { return (m_index/8); }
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
	void Awake()
	{
        // m_ui is created here, before Init, because every display method, including the IsEnable
        // setter, looks up child widgets through it.
        m_ui = gameObject.AddComponent<UIBase>();
	}
	//------------------------------------------------------------
	//		リストへの登録/消去
	//------------------------------------------------------------
	public void Init(int index, System.Action<Deckedit_ListItem_WeaponArrangeAll> didTapItem)
	{
		m_index = index;
		m_didTapItem = didTapItem;
		UpdateDisp();
        
        EventDelegate.Add(m_ui.GetScript<UIButton>(name).onClick, this.DidTapItem);
	}
	//------------------------------------------------------------
	//		選択
	//------------------------------------------------------------
	public void UpdateDisp()
	{
		// Starts enabled, then vetoes it, so UpdateDisp leaves columns 0 to 3 and occupied cells
		// disabled. Index 2 (column 2) stays disabled even when empty, and index 12 (column 4) is
		// enabled only while m_weapon is null.
		IsEnable = true;
		if( GridX < 4 ) IsEnable = false;
		if( m_weapon != null ) {
			IsEnable = false;
			m_ui.GetScript<UISprite>("icon").gameObject.SetActive(true);
			m_ui.GetScript<UISprite>("icon").spriteName = IconStringMaker.MakeIconString(m_weapon);
		}
		else {
			m_ui.GetScript<UISprite>("icon").gameObject.SetActive(false);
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
	//		ドラッグ開始。
	//------------------------------------------------------------
	protected override void StartDragging ()
	{

		// Returning before base.StartDragging means an empty cell never begins a drag.
		if(m_weapon == null) {
			return;
		}
		Deckedit_Panel_WeaponArrangeAll.SharedInstance.CreateInfo(m_weapon);
		DraggingItem = this;
		base.StartDragging ();
	}
	//------------------------------------------------------------
	//		ドラッグ移動
	//------------------------------------------------------------
	protected override void OnDragDropMove (Vector2 delta)
	{
		this.m_ui.GetScript<UITexture>("Texture").gameObject.SetActive(false);
		
		Vector2 tap = UICamera.lastTouchPosition;
		Vector2 result = UICamera.currentCamera.ScreenToWorldPoint(tap);
		gameObject.transform.position = new Vector3(result.x, result.y, transform.position.z);
		GameObject gridObj = Deckedit_Panel_WeaponArrange.SharedInstance.GetScript<UIGrid>("Grid").gameObject;
		var items = gridObj.GetComponentsInChildren<Deckedit_ListItem_WeaponArrangeAll>(true);
		foreach(Deckedit_ListItem_WeaponArrangeAll item in items) {
			float distance = Vector2.Distance(item.gameObject.transform.position, gameObject.transform.position);
			// The first other cell whose centre lies within 0.1 world units captures the drag: the
			// dragged object snaps onto it and the attack range is previewed from that cell's grid
			// position.
			if( Index != item.Index && distance < 0.1f ) {
				gameObject.transform.position = item.gameObject.transform.position;
				{
					Deckedit_Panel_WeaponArrangeAll panel = Deckedit_Panel_WeaponArrangeAll.SharedInstance;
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
		var item = surface.GetComponent<Deckedit_ListItem_WeaponArrangeAll>();
		if( item == null ) {
			return;
		}
		if( item.IsEnable == false ) {
			return;
		}
		// The target takes the weapon before the source is cleared, otherwise the weapon would be
		// lost. Each setter runs UpdateDisp, so the target ends disabled and the source's icon is
		// hidden.
		item.Weapon = DraggingItem.Weapon;
		DraggingItem.Weapon = null;
		{
			Deckedit_Panel_WeaponArrangeAll panel = Deckedit_Panel_WeaponArrangeAll.SharedInstance;
			panel.AttackRangeOpen(item.Weapon, item.GridX, item.GridY);
		}
	}

	//------------------------------------------------------------
	//		タップされたとき
	//------------------------------------------------------------
	private void DidTapItem()
	{
		if( m_didTapItem != null ) m_didTapItem(this);
	}
}
