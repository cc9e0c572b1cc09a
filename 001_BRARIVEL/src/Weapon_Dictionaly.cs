/*
 * Shows the weapon catalogue as a book whose pages hold eight entries each. Init builds four list
 * items in each table under dictionary_set, keeps their labels and textures in two parallel lists
 * in build order, wires the close button and the book's page-turn events, then fills page 0. A
 * page turn runs PreTurnPage, which blanks every slot and locks input, and then PostTurnPage,
 * which stores the new page, refills the slots and unlocks input. Tapping a slot turns its item
 * name plus the page offset into a weapon index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;

public class Weapon_Dictionaly : UIBase
{
	public static readonly int CONTENTS_NUMBER_PER_ONEPAGE	= 4;
	
	private List<WeaponDictionaryData>	m_weaponDataList			= new List<WeaponDictionaryData>();
	/// <summary>
	/// Slot i of the shown page uses index i in both this list and the texture list, so both must
	/// keep the same length and the build order.
	/// </summary>
	private List<UILabel>				m_dictionaryLabelList		= new List<UILabel>();
	private List<UITexture>				m_dictionaryTextureList		= new List<UITexture>();

	private System.Action				m_didTapClose					= null;
	/// <summary>
	/// Zero-based page index; write it through PageNum so the arrow buttons follow it.
	/// </summary>
	private int							m_dictionaryPageNum				= 0;
	
	private bool						m_detailFlag					= false;

	// Bookコンポーネント
    private BookComponent book;

	IEnumerator m_coroutineAnimePlay = null;

	public void Init(List<WeaponDictionaryData> dataList,UnityEngine.Animation anim, System.Action didTapClose)
	{
		m_weaponDataList = dataList;
		
		/** 図鑑初期化 **/
		int count = 0;
		// イベントの設定が必要なオブジェクトの配列を辞書のリストから取得
		UITable[] tables = GetScript<Transform>("dictionary_set").gameObject.GetComponentsInChildren<UITable>(true);
		foreach (UITable table in tables){
			/** 設定前の子要素を削除 **/
			foreach (Transform t in table.transform) {
				// Destroy only takes effect later in the frame, so DetachChildren below unhooks
				// the old items at once and the table is left holding only the new ones.
				GameObject.Destroy(t.gameObject);
			}
			table.transform.DetachChildren();
			
			for(int i = 0; i < CONTENTS_NUMBER_PER_ONEPAGE; i++){
				GameObject obj = this.InstantiatePrefab(table.gameObject, "listitem_18_wepon_list");
				// Names are slot numbers across tables: with two tables the first gets 0 to 3 and
				// the second 4 to 7, and onClickForDictionaryContent parses this name back.
				obj.name = (i + CONTENTS_NUMBER_PER_ONEPAGE * count).ToString();
				UILabel[] label = obj.transform.GetComponentsInChildren<UILabel>(true);
				m_dictionaryLabelList.Add(label[0]);
				
				UITexture[] texture = obj.transform.GetComponentsInChildren<UITexture>(true);
				m_dictionaryTextureList.Add(texture[0]);
				
				UIButton[] button = obj.transform.GetComponentsInChildren<UIButton>(true);
				EventDelegate.Set(button[0].onClick, onClickForDictionaryContent);
				button[0].hover = button[0].defaultColor;
				
				obj.SetActive(true);
			}
			count++;
		}

		// 必要なタッチイベントイベントを設定
        EventDelegate.Set(GetScript<UIButton>("Btn_back").onClick, this.DidTapClose);

		// Bookの設定
		book = WeaponDictionaly_Screen.SharedInstance.BookComponent;
        // With 17 weapons the page count is 16 / 8 + 1 = 3; with none, -1 / 8 truncates to 0,
        // giving 1, which is raised to 2.
        if (book != null)
        {

     		// The page count is at least 2 and grows with the number of weapons.
     		book.m_pageMax  = Mathf.Max(2, (m_weaponDataList.Count - 1) / (CONTENTS_NUMBER_PER_ONEPAGE * 2) + 1);
    		// 矢印の設定
     		book.buttonArrowLeft =GetScript<UIButton>("Btn_arrow_left");
     		book.buttonArrowRight =GetScript<UIButton>("Btn_arrow_right");
    
    		// イベント設定
     		EventDelegate.Add(book.PreTurnPageEvent, PreTurnPage);
    		EventDelegate.Add(book.PostTurnPageEvent, PostTurnPage);

    		// 矢印の設定
    		book.SetArrow();
		}
		// 閉じる時の処理
		m_didTapClose = didTapClose;
		
		PageNum = 0;

		// 図鑑コンテンツの設定
		SetDictionaryBook(m_weaponDataList, 0);
	}
	private void DidTapClose()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);

		if(null != m_didTapClose)
			m_didTapClose();
	}

	////
	// 図鑑コンテンツの再設定
	//
	// 引数　List<WeaponDictionaryData>	dataList	その時の図鑑データ
	//		 int						pageNum		何ページ目のコンテンツを設定するか
	//
	public void SetDictionaryBook(List<WeaponDictionaryData> dataList, int pageNum)
	{
		// Eight entries per page, so page 1 covers weapon indices 8 to 15, written to slots 0 to
		// 7.
		int startNum = CONTENTS_NUMBER_PER_ONEPAGE * 2 * pageNum;
		int endNum = startNum + CONTENTS_NUMBER_PER_ONEPAGE * 2;

		for(int i = startNum; i < endNum; i++){
			// Indices past the end of the list only get their label cleared; the slot lookups need
			// at least eight built items.
			if(dataList.Count <= i){
				m_dictionaryLabelList[i - startNum].text = string.Empty;
			}else {
				// The picture number is zero-padded to three digits, so 7 shows as No.007.
				m_dictionaryLabelList[i - startNum].text = ("No." + DevelopTree.SharedInstance.GetPictureNumber(dataList[i].FamilyCN).ToString("D3"));
				m_dictionaryTextureList[i - startNum].enabled = true;
				
				if(dataList[i].IsDeveloped){
					TextureGetter.GetWeaponsTextureKari(dataList[i], m_dictionaryTextureList[i - startNum],true);
				}else {
					TextureGetter.GetUnacquiredTexture(m_dictionaryTextureList[i - startNum], true);
				}
			}
		}
	}

	public void onClickForDictionaryContent()
	{
		int selectedIndex = -1;
		// The tapped button's parent is the list item named by its slot number; slot 3 on page 1
		// selects weapon 11. A name that is not a number makes the tap do nothing.
		if( int.TryParse(UICamera.currentTouch.current.transform.parent.name, out selectedIndex) )
		{
			int startNum = CONTENTS_NUMBER_PER_ONEPAGE * 2 * PageNum;
			int endNum = startNum + selectedIndex;
			if(m_weaponDataList.Count > endNum){
				if(m_weaponDataList[endNum].IsDeveloped){
					// 開発済みの場合
					BRARIVEL.WeaponData wdata = m_weaponDataList[endNum];
					// The catalogue is hidden and the book disabled while the flavour text is
					// open; the callback restores both and turns the book view back on.
					gameObject.SetActive(false);
					book = WeaponDictionaly_Screen.SharedInstance.BookComponent;
					book.enabled = false;
					WeaponDictionaly_Screen.SharedInstance.OpenFlavorText(new BRARIVEL.WeaponData(wdata.CN), delegate {
					
						gameObject.SetActive(true);
						book.enabled = true;


						WeaponDetails_View.SharedInstance.SetBookActive(true);
					}, false);
					
				}else {
					// 未開発の場合
					
					PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("WEAPON_DONT_GET"));
				}
			}else {
				// ここに入ってきてしまった場合は、未開発でもない空のセル
			}
		}
	}

	private void PreTurnPage()
	{
		// 辞書クリア
		ClearDictionary();
		
		// ロック
		LockInputManager.SharedInstance.IsLock = true;

		RemoveItems<MajinDictionaly_ListItem_Majin>();
	}
	private void PostTurnPage()
	{
		// NowPage is read after the turn, so the arrow state and the refill both use the
		// destination page.
		PageNum = book.NowPage;
		
		// 図鑑コンテンツの設定
		SetDictionaryBook(m_weaponDataList, book.NowPage);
		
		// ロック解除
		LockInputManager.SharedInstance.IsLock = false;
	}
	/**
	 * 図鑑の情報を全て削除する
	 **/
	private void ClearDictionary()
	{
		foreach (UILabel label in m_dictionaryLabelList){
			label.text = string.Empty;
		}
		foreach (UITexture texture in m_dictionaryTextureList){
			texture.mainTexture = null;
		}
	}
	private int PageNum{
		get{
			return m_dictionaryPageNum;
		}
		set{
			m_dictionaryPageNum = value;
			
			// Eight weapons or fewer fit on one page, so both arrows are hidden; otherwise the
			// right arrow shows until the last page index, which is 2 for 17 weapons.
			if(m_weaponDataList.Count <= CONTENTS_NUMBER_PER_ONEPAGE * 2){
				this.GetScript<UIButton>("Btn_arrow_left").gameObject.SetActive(false);
				this.GetScript<UIButton>("Btn_arrow_right").gameObject.SetActive(false);
			}else {
				this.GetScript<UIButton>("Btn_arrow_left").gameObject.SetActive(m_dictionaryPageNum > 0); 
				this.GetScript<UIButton>("Btn_arrow_right").gameObject.SetActive(
				        m_dictionaryPageNum < (m_weaponDataList.Count - 1) / (CONTENTS_NUMBER_PER_ONEPAGE * 2));
			}
		}
	}

}
