/*
 * Runs the in-battle summon selection window, a paged book whose slots each show a majin, a weapon
 * or a free entry. SetMajinList must run before OpenWindow, because the page count and slot
 * contents come from the controller's majin and weapon lists. Page turns come from the base book
 * events. PreTurnPage hides every slot, and PostTurnPage fills the slots for NowPage. The detail
 * views open a separate majin or weapon screen. Their close callbacks either return to the list
 * through CloseWindow or close the whole window. m_isDispDetail records which of these applies.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 召喚者選択UI（バトル中にでるヤツ）
/// </summary>
public class BattleUISummon : BookComponent {
    #region 変数
    public UIButton m_btnClose;
    public UISprite m_sprClose;
    private readonly string cBackSpriteName = "common_btn_back";
    private readonly string cCloseSpriteName = "common_btn_close";
    public AnimationController m_objAnimRoot;
    public GameObject m_prfSummonListItem;
	public GameObject	m_prfSummonWeaponListItem;
	public GameObject	m_prfSummonFreeListItem;
    /// <summary>
    /// One parent per slot; each parent holds one list item of each kind, and only one kind is
    /// shown at a time.
    /// </summary>
    public Transform[] m_parentSummonListItem;
	public GameObject[] m_objPageNum;
	public UILabel[] m_labPageNum;
    public GameObject m_prfSummonData;
    public Transform m_parentSummonData;

    protected BattleUISummonListItem[] m_SummonListItem;
	protected BattleUISummonWeaponListItem[] m_SummonWeaponListItem;
	protected BattleUISummonFreeListItem[] m_SummonFreeListItem;
    protected MajinDetails_Screen m_SummonData;
    /// <summary>
    /// True from OpenWindow until the out-animation starts; IsOpen also stays true while that
    /// animation plays.
    /// </summary>
    protected bool m_isOpen = false;
    /// <summary>
    /// Set while a detail screen was opened from the list, so that closing returns to the list
    /// instead of closing the window.
    /// </summary>
    protected bool m_isDispDetail = false;
    protected BoxCollider m_collider;
    protected Battle.MajinData[] m_majinDataList;
	protected PlayerWeapons[]		m_weaponDataList;
	protected BattleController m_myController;
    protected static readonly Vector3[] cPosSummonList = {
        new Vector3(0, 0, -50),
        new Vector3(0, 1000, -50),
    };
	public GameObject m_majinDetailPrefabs;
	public BattleUIBookMajin m_bookMajin;
	public bool		DuringSummon{get;set;}
	protected bool	m_isFirstSet = true;

	protected bool m_enablePageTurn = true;

	protected enum EPageArrow {
		eLeft,
		eRight,
	}

    #endregion 変数

    #region プロパティ
	public bool IsClose() {
		return m_isOpen == false;
	}
	public bool IsOpen {
		get {
			if (m_isOpen) return true;
			return !m_objAnimRoot.IsOutAnimationEnd();
		}
	}
	#endregion プロパティ

	#region オーバーライドメソッド
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake() {
		m_isOpen = false;
		m_collider = this.gameObject.GetComponent<BoxCollider>();
		m_collider.enabled = false;
		// All three item arrays are sized by the slot parents, so index i means the same slot in
		// each.
		m_SummonListItem = new BattleUISummonListItem[m_parentSummonListItem.Length];
		m_SummonFreeListItem = new BattleUISummonFreeListItem[m_parentSummonListItem.Length];
		m_SummonWeaponListItem = new BattleUISummonWeaponListItem[m_parentSummonListItem.Length];
		{
			GameObject obj;
			for (int i = 0; i < m_SummonListItem.Length; i++) {
				obj = Instantiate(m_prfSummonListItem) as GameObject;
				obj.transform.parent = m_parentSummonListItem[i];
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
				m_SummonListItem[i] = obj.GetComponent<BattleUISummonListItem>();
				m_SummonListItem[i].UISummon = this;
				obj.SetActive(false);
				 obj = Instantiate(m_prfSummonFreeListItem) as GameObject;
				obj.transform.parent = m_parentSummonListItem[i];
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
				m_SummonFreeListItem[i] = obj.GetComponent<BattleUISummonFreeListItem>();
				obj.SetActive(false);
				 obj = Instantiate(m_prfSummonWeaponListItem) as GameObject;
				obj.transform.parent = m_parentSummonListItem[i];
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
				m_SummonWeaponListItem[i] = obj.GetComponent<BattleUISummonWeaponListItem>();
				m_SummonWeaponListItem[i].UISummon = this;
				obj.SetActive(false);
				
			}
		}
		m_parentSummonData.gameObject.SetActive(false);

		DuringSummon	= false;
		
		// Base setup runs after the slot items exist.
		base.Awake();
    }

	protected override void Start() {
		IsPageLoop = true;
		// Both turn directions share one pre-turn handler; the post-turn handler refills the slots
		// for the page just reached.
		EventDelegate.Add(PreTurnLeftEvent, this.PreTurnPage);
		EventDelegate.Add(PreTurnRightEvent, this.PreTurnPage);
		EventDelegate.Add(PostTurnPageEvent, this.PostTurnPage);
		
		base.Start();
	}
	
	protected override void Update() {
		// Input handling in the base class is skipped while the window's in or out animation runs,
		// during a tutorial tap limit, or while a summon is in progress.
		if (m_objAnimRoot.IsInAnimationEnd() == false || m_objAnimRoot.IsAnimationEnd() == false) {
			return;
		}
		
		if (TutorialController.IsTapLimit) {
			return;
		}
		
		if (DuringSummon) {
			return;
		}
		base.Update();
	}

	//ずらす前
	private void PreTurnPage()
	{
		// During a tutorial tap limit the close button's state is left untouched.
		if (!TutorialController.IsTapLimit) {
			m_btnClose.isEnabled = false;
		}

		//ずらす前に全ての召喚陣を非表示にする
		foreach (BattleUISummonListItem item in m_SummonListItem) {
			item.gameObject.SetActive(false);
		}
		foreach (GameObject obj in m_objPageNum) {
			obj.SetActive(false);
		}
		foreach (var item in m_SummonListItem) {
			item.gameObject.SetActive(false);
		}
		foreach (var item in m_SummonWeaponListItem) {
			item.gameObject.SetActive(false);
		}
		foreach (var item in m_SummonFreeListItem) {
			item.gameObject.SetActive(false);
		}
		CaptureMajinModel(NextPage);
	}

	private void PostTurnPage()
	{
		//ずらしたあとに次のリストをセットする
		SetSummonListParam(NowPage);
		SetPageLabel();
		foreach (GameObject obj in m_objPageNum) {
			obj.gameObject.SetActive(true);
		}

		if (!TutorialController.IsTapLimit) {
			m_btnClose.isEnabled = true;
		}
	}

	#endregion オーバーライドメソッド
	
	#region メソッド
	/// <summary>
	/// 操作ウィンドウを開く
	/// </summary>
	public void OpenWindow() {
		// Requires SetMajinList to have been called, since the slot fill below reads
		// m_majinDataList.
		IsEnable = true;

		m_parentSummonData.gameObject.SetActive(false);
		foreach(var parent in m_parentSummonListItem) {
			parent.gameObject.SetActive(true);
		}
		m_sprClose.spriteName = cCloseSpriteName;
		m_btnClose.normalSprite = cCloseSpriteName;
		m_isDispDetail = false;
		CaptureMajinModel(NowPage);
		SetSummonListParam(NowPage);
		m_objAnimRoot.PlayInAnimation();
		m_isOpen = true;
		m_collider.enabled = true;
		m_btnClose.isEnabled = true;
		DuringSummon	= false;
        SetPageLabel();
	}
	/// <summary>
	/// 操作ウィンドウを非表示
	/// </summary>
	public void CloseWindow() {
		// If a detail screen was open, this only brings the list back: it re-enables input and
		// reactivates the object that DispDetail hid.
		if (m_isDispDetail) {
			IsEnable = true;
			m_isDispDetail = false;
			this.gameObject.SetActive(true);
		}
		else {
			OnCloseWindow();
			SetDeactiveListItem();
		}
	}

	protected void OnCloseWindow() {
		m_objAnimRoot.PlayOutAnimation();
		m_isOpen = false;
		m_isFirstSet = false;
		m_collider.enabled = false;
		m_btnClose.isEnabled = false;
		m_isDispDetail = false;

        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}

	//詳細画面を開いた時に使用する閉じる処理
	//MajinDetails_Screen.Close();でPopupListを全部取り除かないと二回目以降に開かない
	public void ForceCloseWindow() {
		CloseDetail();
		OnCloseWindow();
		SetDeactiveListItem();
	}
	/// <summary>
	/// Same as ForceCloseWindow, but the slot items are left active.
	/// </summary>
	public void ForceCloseWindow2() {
		CloseDetail();
		OnCloseWindow();
	}
	public void SetDeactiveListItem() {
		for (int i = 0; i < m_parentSummonListItem.Length; i++) {
			m_SummonListItem[i].gameObject.SetActive(false);
			m_SummonFreeListItem[i].gameObject.SetActive(false);
			m_SummonWeaponListItem[i].gameObject.SetActive(false);
		}
	}
	public void OnTapTurnBtn() {
		// Ignored while a page animation plays or a summon is in progress; the slots are hidden
		// before the turn so that stale items do not show during it.
		if (m_isPlaying || DuringSummon) {
			return;
		}
		foreach (BattleUISummonListItem obj in m_SummonListItem) {
			obj.gameObject.SetActive(false);
		}
		foreach (BattleUISummonWeaponListItem obj in m_SummonWeaponListItem) {
			obj.gameObject.SetActive(false);
		}
		foreach (BattleUISummonFreeListItem obj in m_SummonFreeListItem) {
			obj.gameObject.SetActive(false);
		}
		if (IsEnable) {
			// Turns forward; OnTapReturnBtn passes true to turn back. Only the forward tap reports
			// the tutorial point.
			StartCoroutine(PlayPageAnim(false));
		}

		TutorialController.UpdatePoint("BATTLE_SUMMON_TAP_ARROW");
	}
	public void OnTapReturnBtn() {
		if (m_isPlaying || DuringSummon) {
			return;
		}
		foreach (BattleUISummonListItem obj in m_SummonListItem) {
			obj.gameObject.SetActive(false);
		}
		foreach (BattleUISummonWeaponListItem obj in m_SummonWeaponListItem) {
			obj.gameObject.SetActive(false);
		}
		foreach (BattleUISummonFreeListItem obj in m_SummonFreeListItem) {
			obj.gameObject.SetActive(false);
		}
		if (IsEnable) {
			StartCoroutine(PlayPageAnim(true));
		}
	}
	/// <summary>
	/// 召喚獣リスト登録
	/// </summary>
	public void SetMajinList(BattleController ctrl) {
		m_myController = ctrl;
		m_majinDataList = ctrl.MajinList;
		m_weaponDataList	= ctrl.WeaponList;
		// Page count as items per slot set: with 4 slots, 10 entries give 2.5 + 0.75 = 3.25, so 3
		// pages; 8 entries give 2.75, so 2; 1 entry gives 1.0, so 1.
		float page = (float)m_majinDataList.Length / (float)m_SummonListItem.Length;
		m_pageMax = (int)(page + 0.75f);
	}

	/// <summary>
	/// 召喚獣リスト更新
	/// </summary>
	public void UpdateMajinList(BattleController PlayerCtrl) {
		int i = 0;
		// Entries are matched by position, and HP is copied only when both are non-null and the
		// SummonIndex values agree.
		foreach(var maji in PlayerCtrl.MajinList) {
			if ((maji != null)
			    && (m_majinDataList[i] != null) 
			    && (maji.SummonIndex == m_majinDataList[i].SummonIndex )) 
			{
				m_majinDataList[i].CurHP = maji.CurHP;
			}
			i++;
		}
	}

	public void UpdateWeaponList ( BattleWeapons[] battleWeapon )
	{
		if( battleWeapon != null && m_weaponDataList != null )
		{
			for( int i = 0; i < m_weaponDataList.Length; i++ )
			{
				for( int j = 0; j < battleWeapon.Length; j++ )
				{
					// Matched by weapon ID across all pairs; if several battle weapons share an
					// ID, the last one in the array sets the HP.
					if( m_weaponDataList[ i ] != null && battleWeapon[ j ] != null && m_weaponDataList[ i ].BRARIVELWeaponData.ID == battleWeapon[ j ].PlayerWeaponsData.BRARIVELWeaponData.ID )
					{
						m_weaponDataList[ i ].CurrentHP = battleWeapon[ j ].HP;
					}
				}
			}
		}
	}

	
	/// <summary>
	/// 現在ページの召喚獣リストをセットする
	/// </summary>
	protected void SetSummonListParam(int page) {
		// E.g. 4 slots, 10 entries, page 2: ownerIndex 8 and objNum 2, so slots 0-1 show entries
		// 8-9 and slots 2-3 get free items.
		int ownerIndex = page * m_SummonListItem.Length;
		int objNum = Mathf.Min(m_SummonListItem.Length, m_majinDataList.Length - ownerIndex);
		int i = 0;
		Majin[] summoners = new Majin[4];		for (; i < objNum; i++) {
			
			// A majin takes priority, then a weapon at the same index; otherwise the slot shows a
			// free item in mode false.
			if( m_majinDataList[ i + ownerIndex ] != null )
			{

				m_SummonListItem[i].gameObject.SetActive(true);
				m_SummonFreeListItem[ i ].gameObject.SetActive( false );
				m_SummonWeaponListItem[ i ].gameObject.SetActive( false );
				
				m_SummonListItem[i].SetPlayerController(m_myController);
				m_SummonListItem[i].BookMajin = m_bookMajin;
				m_SummonListItem[i].BookTextureID = i + ownerIndex;
				m_SummonListItem[i].MajinData = m_majinDataList[i + ownerIndex];
				// The index shown is 1-based across all pages.
				m_SummonListItem[ i ].SetIndex( i + ownerIndex + 1 );
				summoners[i] = m_majinDataList[i + ownerIndex].BaseData;
			}
			else if( m_weaponDataList[ i + ownerIndex ] != null )
			{
				m_SummonListItem[ i ].gameObject.SetActive( false );
				m_SummonFreeListItem[ i ].gameObject.SetActive( false );
				m_SummonWeaponListItem[ i ].gameObject.SetActive( true );
				m_SummonWeaponListItem[ i ].WeaponData = m_weaponDataList[ i + ownerIndex ];
				m_SummonWeaponListItem[ i ].SetIndex( i + ownerIndex + 1 );
			}
			else
			{
				m_SummonListItem[i].gameObject.SetActive(false);
				m_SummonFreeListItem[ i ].gameObject.SetActive( true );
				m_SummonWeaponListItem[ i ].gameObject.SetActive( false );
				m_SummonFreeListItem[ i ].SetMode( false );
				m_SummonFreeListItem[ i ].SetIndex( i + ownerIndex + 1 );
			}
		}
		// Slots past the end of the list show free items in mode true.
		for (; i < m_SummonListItem.Length; i++) {		
			m_SummonListItem[i].gameObject.SetActive(false);
			m_SummonFreeListItem[ i ].gameObject.SetActive( true );
			m_SummonWeaponListItem[ i ].gameObject.SetActive( false );
			m_SummonFreeListItem[ i ].SetMode( true );
		}

		TutorialController.UpdatePoint("BATTLE_SUMMON_UPDATE_LIST");
	}

	private void CaptureMajinModel(int page) {
	}

	/// <summary>
	/// ページ表示の更新
	/// </summary>
	protected void SetPageLabel() {
		// Each page has as many numbers as labels; with 2 labels, page 1 shows 3 and 4.
		int p = NowPage * m_labPageNum.Length + 1;
		m_labPageNum[0].text = p.ToString();
		p++;
		m_labPageNum[1].text = p.ToString();
	}

	/// <summary>
	/// 召喚獣詳細ウィンドウ
	/// </summary>
	public void DispDetail(Battle.MajinData majin) {
		m_isDispDetail = true;
		IsEnable = false;
		// The window is hidden while the detail screen is up; the close callback goes through
		// CloseWindow and, because m_isDispDetail is set, restores it.
		this.gameObject.SetActive(false);
		MajinDetails_Screen.Open(majin.BaseData.TempDemonData, delegate() {
			CloseWindow();
		});
	}
	public void DispDetailWeapon(PlayerWeapons weapon) {
		m_isDispDetail = true;
		IsEnable = false;
		// Unlike DispDetail, the window itself stays active behind the weapon detail.
		WeaponDictionaly_Screen.OpenWeaponDetail(weapon.BRARIVELWeaponData, delegate() {
			CloseWindow();
		});
	}

	public void CloseDetail()
	{
		m_isOpen = false;
		m_isFirstSet = false;
		m_collider.enabled = false;
		m_btnClose.isEnabled = false;
		m_isDispDetail = false;
		// Both detail screens are closed and all popups are removed, whichever one was open, then
		// the window object is reactivated.
		MajinDetails_Screen.Close();
		WeaponDictionaly_Screen.Close();
		this.gameObject.SetActive(true);
		PopupManager.RemoveAllPopup();
		if (m_isDispDetail) {
			CloseWindow();
		}
	}
	protected IEnumerator PlayDetailPageAnim(bool isReturn, bool isDispBack = true) {
        // Forward: hide the slot parents, wait for the page in-animation, then show the data panel
        // with a back or close sprite. The return path reverses this and clears the detail flag.
        if (!isReturn) {
            foreach (var parent in m_parentSummonListItem) {
                parent.gameObject.SetActive(false);
            }
            m_PageAnimCtrl.PlayInAnimation();
            while (m_PageAnimCtrl.IsInAnimationEnd() == false) yield return true;
			m_parentSummonData.gameObject.SetActive(true);
			m_sprClose.spriteName = isDispBack ? cBackSpriteName : cCloseSpriteName;
			m_btnClose.normalSprite = isDispBack ? cBackSpriteName : cCloseSpriteName;
		}
		else {
			m_parentSummonData.gameObject.SetActive(false);
			m_PageAnimCtrl.PlayOutAnimation();
			while (m_PageAnimCtrl.IsAnimationEnd() == false) yield return true;
			foreach(var parent in m_parentSummonListItem) {
				parent.gameObject.SetActive(true);
			}
			m_sprClose.spriteName = cCloseSpriteName;
			m_btnClose.normalSprite = cCloseSpriteName;
			m_isDispDetail = false;
		}
	}
	public void OpenDetailWindow(Battle.MajinData majin) {
		m_isOpen = true;
		m_parentSummonData.gameObject.SetActive(false);
		foreach(var parent in m_parentSummonListItem) {
			parent.gameObject.SetActive(false);
		}
		m_sprClose.spriteName = cCloseSpriteName;
		m_btnClose.normalSprite = cCloseSpriteName;
		m_btnClose.isEnabled = true;
		m_collider.enabled = true;
		IsEnable = false;
		// Opened straight into the detail view, so closing it closes the whole window and hides
		// the slots instead of returning to the list.
		MajinDetails_Screen.Open(majin.BaseData.TempDemonData, delegate() {
			OnCloseWindow();
			SetDeactiveListItem();
		});
		StartCoroutine(PlayDetailPageAnim(false, false));
	}
	public void OpenDetailWindow(PlayerWeapons weapon) {
		// Unlike the majin overload, no page animation runs and the slot parents are left as they
		// are.
		IsEnable = false;
		m_isOpen = true;

		WeaponDictionaly_Screen.OpenWeaponDetail(weapon.BRARIVELWeaponData, delegate() {
			OnCloseWindow();
			SetDeactiveListItem();
		});
	}
	#endregion メソッド
}
