/*
 * Runs the weapon shop screen as a small mode machine. Init instantiates five sub-screen prefabs,
 * loads the develop tree and a Live2D model, then takes one of three entry paths: dictionary,
 * owned-weapon list, or shop top with its buttons wired. Each click handler acts only when the
 * current EMode matches, toggling child objects by label name, refreshing the talk window and
 * setting the next mode. The mode setter remembers the previous mode so the animation-finished
 * callbacks can choose a detail or return mode. The list and repair tables are rebuilt from the
 * inventory weapon list, and OnDestroy tears down the tree, Live2D, tables and UICamera handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BRARIVEL;
using LitJson;
using Adv2;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL.Net.Classes;

/// <summary>
/// Keeps one live instance in SharedInstance. Awake destroys the GameObject of any later copy, so
/// the static Live2DDisp setter works on the first instance that registered.
/// </summary>
public class Weapon_Screen : UIBase
{
	/// <summary>
	/// Sentinel for "no row selected" in m_selectedWeaponItem; real row indexes start at 0, so -1
	/// cannot collide with one.
	/// </summary>
	public static int NONE = -1;

    public static readonly string DATA02_PATH = "data_02";

    // ---

    #region Singleton

    public static Weapon_Screen SharedInstance;

    #endregion

    // ---

    /// <summary>
    /// 武器屋全体.
    /// </summary>
    [HideInInspector]
    public GameObject m_weaponTopObject;
    /// <summary>
    /// 武器開拓.
    /// </summary>
    [HideInInspector]
    public GameObject m_developPrefab;
    /// <summary>
    /// 購入の武器屋.
    /// </summary>
    [HideInInspector]
    public GameObject m_shopForBuyPrefab;
    /// <summary>
    /// 一覧見る.
    /// </summary>
    [HideInInspector]
    public GameObject m_weaponListPrefab;
    /// <summary>
    /// 売却の武器屋.
    /// </summary>
    [HideInInspector]
    public GameObject m_shopForSellPrefab;


    /// <summary>
    /// 一覧見るラベル `m_weaponTopObject` の中のオブジェクト名
    /// </summary>
    private static readonly string WEAPONLIST_LABEL = "01_Wepon_list";
    /// <summary>
    /// 武器開拓ラベル `m_weaponTopObject` の中のオブジェクト名
    /// </summary>
    private static readonly string WEAPONDEVELOP_LABEL = "02_Develop";
    /// <summary>
    /// 武器屋ラベル `m_weaponTopObject` の中のオブジェクト名
    /// </summary>
    private static readonly string WEAPONSHOP_LABEL = "03_Wepon_shop";
    /// <summary>
    /// 武器ラベル `m_weaponTopObject` の中のオブジェクト名
    /// </summary>
    private static readonly string TOP_LABEL = "00_top";

    /// <summary>
    /// プレハブ武器開拓.
    /// </summary>
    private weapon_develop m_weaponDevelop;
    /// <summary>
    /// プレハブ武器屋.
    /// </summary>
    private wepon_shopping m_weaponBuyBase;

    /// <summary>
    /// アニメーションで作った武器開拓ツリーを保持する.
    /// </summary>
    private GameObject m_developTree;

    /// <summary>
    /// 武器図鑑配列
    /// </summary>
    private System.Collections.Generic.List <WeaponDictionaryData> m_weaponDataList = new System.Collections.Generic.List<WeaponDictionaryData>();

    // ---

    private int m_selectedWeaponItem		= NONE;

	/// <summary>
	/// The sub-view the screen is showing. eANIMATION is a transitional value: onFinishedForDetail
	/// and onFinishedForNextPage act only while the mode is eANIMATION, and they choose what
	/// follows from m_beforeMode.
	/// </summary>
	public enum EMode
	{
		eTOP,
		eLIST,
		eLIST_DETAIL,
        eDICTIONARY_LIST_TOP,   // 武器図鑑一覧をタッチしたとき
		eSHOP_TOP,
		eDEVELOP,
		eSHOP_BUY,
		eSHOP_SELL,
		eDICTIONARY,            // １ページ目の図鑑
		eDICTIONARY_DETAIL,     // ２ページ目の図鑑
        eANIMATION,
        eSHOP_BUY_DETAIL,
	}
	
	/// <summary>
	/// Written only through the mode setter, so it always holds the value mode had before its
	/// latest assignment.
	/// </summary>
	private EMode m_beforeMode = EMode.eTOP;
	
    /// <summary>
    /// モードの変更
    /// </summary>
	private EMode mode
    {
        get
        {
            return m_currentMode;
        }
        // Saves the outgoing value before overwriting it. For example, eLIST followed by
        // eANIMATION leaves m_beforeMode = eLIST, which onFinishedForDetail turns into
        // eLIST_DETAIL. Assigning the same mode twice makes m_beforeMode equal to the current
        // mode.
        set
        {
            m_beforeMode = m_currentMode;
            m_currentMode = value;
        }
    }
    /// <summary>
    /// 現在のモード
    /// </summary>
    private EMode m_currentMode = EMode.eTOP;

    // ---

    /// <summary>
    /// 武器リストのボタン設定.
    /// </summary>
    private void SetWeaponListButton()
    {
        // Passing true includes inactive children. Index 0 is taken as the owned-list tab and
        // index 1 as the repair tab, so this depends on hierarchy order, and fewer than two
        // buttons would throw.
        UIButton[] buttons =  m_weaponListPrefab.transform.GetComponentsInChildren<UIButton>(true);

        // 装備一覧
        EventDelegate.Set(buttons[0].onClick, delegate()
        {
            Sound_Manager.SE.PlaySE(ESEKind.eTAP);
            m_weaponListPrefab.transform.Find("01_list").gameObject.SetActive(true);
            m_weaponListPrefab.transform.Find("02_repair").gameObject.SetActive(false);
            // The "nothing to show" notice is shown only when the inventory holds zero weapons;
            // the repair notice is hidden because the repair page is closed.
            m_weaponListPrefab.GetComponent<UIBase>().GetScript<Transform>("PGM_not_display").gameObject.SetActive(BRARIVELApp.InventoryData.WeaponList.Count == 0);
            m_weaponListPrefab.GetComponent<UIBase>().GetScript<Transform>("PGM_not_display_repair").gameObject.SetActive(false);

            // Scrolls the list back to its start each time the tab is chosen.
            m_weaponListPrefab.GetComponent<UIBase>().GetScript<UIScrollView>("Scroll View____listitem_23_wepon_list").ResetPosition();

            // 選択を解除する.
            m_selectedWeaponItem = NONE;
        });

        // 修理一覧
        EventDelegate.Set(buttons[1].onClick, delegate()
        {
            Sound_Manager.SE.PlaySE(ESEKind.eTAP);
            m_weaponListPrefab.transform.Find("01_list").gameObject.SetActive(false);
            m_weaponListPrefab.transform.Find("02_repair").gameObject.SetActive(true);
            m_weaponListPrefab.GetComponent<UIBase>().GetScript<Transform>("PGM_not_display").gameObject.SetActive(false);
            // The repair page's empty notice depends on whether any weapon is repairing, so it is
            // recomputed on every switch to this tab.
            SetRepairLabel();

            m_weaponListPrefab.GetComponent<UIBase>().GetScript<UIScrollView>("Scroll View____listitem_25_wepon_shuuri").ResetPosition();

            // 選択を解除する.
            m_selectedWeaponItem = NONE;

            // 武器の装備図鑑のチュートリアル.
            TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.FirstWeaponRepair, null, null);
        });
    }

    /// <summary>
    /// 修理リストにアイテムが存在するかどうかのラベルを設定する.
    /// </summary>
    private void SetRepairLabel()
    {
        // Shows the notice first, then hides it at the first weapon found repairing and stops
        // scanning. An empty inventory, or one with no repairs, leaves the notice shown.
        m_weaponListPrefab.GetComponent<UIBase>().GetScript<Transform>("PGM_not_display_repair").gameObject.SetActive(true);
        for (int i = 0; i < BRARIVELApp.InventoryData.WeaponList.Count; i++)
        {
            if (BRARIVELApp.InventoryData.WeaponList[i].IsRepairing)
            {
                m_weaponListPrefab.GetComponent<UIBase>().GetScript<Transform>("PGM_not_display_repair").gameObject.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// 武器リストの修理一覧を更新する.
    /// </summary>
    /// <param name="listItem">Repair item.</param>
    public void UpdateWeaponList(Listitem_25_wepon_syuuri listItem)
    {
        // Called after a repair row has been finished. repositionNow makes the NGUI table lay its
        // rows out again, closing the gap left by the hidden row.
        UITable syuuriTable = m_weaponListPrefab.GetComponent<UIBase>().GetScript<UITable>("Scroll View____listitem_25_wepon_shuuri/Table");
        syuuriTable.repositionNow = true;


        // ---

        UITable listTable = m_weaponListPrefab.GetComponent<UIBase>().GetScript<UITable>("Scroll View____listitem_23_wepon_list/Table");
        // Finds the owned-list row whose weapon ID matches the finished repair and turns its
        // repair state off. Every child is expected to carry Listitem_23_weapon_list; a child
        // without it throws here.
        foreach (Transform child in listTable.transform)
        {
            if (child.gameObject.GetComponent<Listitem_23_weapon_list>().PlayerWeapons.ID == listItem.PlayerWeapons.ID)
            {
                child.gameObject.GetComponent<Listitem_23_weapon_list>().SetRepairActive(false);
            }
        }

        // ---

        StartCoroutine(UpdateInventory());
    }

    /// <summary>
    /// 武器リストの数を更新する.
    /// </summary>
    /// <returns>The inventory.</returns>
    private IEnumerator UpdateInventory()
    {
        // Input stays locked while the inventory request runs. It is unlocked before the result is
        // checked, so a failed request does not leave the screen locked.
        LockInputManager.SharedInstance.IsLock = true;

        var reqObj = APIHelper.ReqCommon<BRARIVEL.Net.ReqInventoryListWeapon> (false);
		yield return StartCoroutine (reqObj);

        LockInputManager.SharedInstance.IsLock = false;

        // Current holds the last value the request coroutine yielded, read here as a success flag.
        // On failure the repair count label and notice are left as they were.
        if (!(bool)reqObj.Current)
        {
            yield break;
        }

        // Counts weapons still repairing. For example, inventory [repairing, idle, repairing]
        // writes "2" to the repair count label.
        int repnum = 0;
        foreach(WeaponData weapon in BRARIVELApp.InventoryData.WeaponList)
        {
            if(weapon.IsRepairing)
            {
                repnum++;
            }
        }
        m_weaponListPrefab.GetComponent<UIBase>().GetScript<UILabel>("label_02_shuuri").text = repnum.ToString();

        SetRepairLabel();
    }

    /// <summary>
    /// Returns early when Init never created the list prefab, for example when OnDestroy runs
    /// first.
    /// </summary>
    private void ClearTable()
    {
        if (m_weaponListPrefab == null )
        {
            return;
        }

        UITable listTable = m_weaponListPrefab.GetComponent<UIBase>().GetScript<UITable>("Scroll View____listitem_23_wepon_list/Table");
        foreach (Transform child in listTable.transform)
        {
            // Destroy is deferred to the end of the frame, so removing children while iterating
            // the transform does not disturb the loop. The old rows do remain children until then.
            GameObject.Destroy(child.gameObject);
        }
        listTable.repositionNow = true;

        UITable syuuriTable = m_weaponListPrefab.GetComponent<UIBase>().GetScript<UITable>("Scroll View____listitem_25_wepon_shuuri/Table");
        foreach (Transform child in syuuriTable.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        syuuriTable.repositionNow = true;

    }

	/// <summary>
	/// Acts only from eDICTIONARY_LIST_TOP. It hides every section of the top object, opens the
	/// list prefab on the owned-weapon page, rebuilds both tables from the inventory, and ends in
	/// eLIST.
	/// </summary>
	public void onClickForGoWeaponList()
	{
		if (mode == EMode.eDICTIONARY_LIST_TOP)
		{
			Live2DDisp = false; TalkWindowManager.Remove();
			m_weaponTopObject.transform.Find(WEAPONSHOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONDEVELOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONLIST_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(TOP_LABEL).gameObject.SetActive(false);
			
			m_weaponListPrefab.SetActive(true);
			m_weaponListPrefab.transform.Find("01_list").gameObject.SetActive(true);
			m_weaponListPrefab.transform.Find("02_repair").gameObject.SetActive(false);
			m_weaponListPrefab.GetComponent<UIBase>().GetScript<Transform>("PGM_not_display").gameObject.SetActive(BRARIVELApp.InventoryData.WeaponList.Count == 0);
			m_weaponListPrefab.GetComponent<UIBase>().GetScript<Transform>("PGM_not_display_repair").gameObject.SetActive(false);

	        // Empties both tables first, so entering the list again does not stack new rows on top
	        // of old ones.
	        ClearTable();

			// スクロールビューにTableを設定し直す.
			UITable table = m_weaponListPrefab.GetComponent<UIBase>().GetScript<UITable>("Scroll View____listitem_23_wepon_list/Table");

			// Running row index, given to each row's Init and compared by the click callback.
			int i = 0;
			// リストアイテムを生成
			foreach (BRARIVEL.WeaponData keyValue in BRARIVELApp.InventoryData.WeaponList)
			{
				GameObject listInstance = m_weaponListPrefab.GetComponent<UIBase>().InstantiatePrefab(table.gameObject, "listitem_23_wepon_list");
				listInstance.GetComponent<Listitem_23_weapon_list>().Init(keyValue, i,  delegate(Listitem_23_weapon_list listItem){
	                // Clicking a different row selects it; clicking the selected row again clears
	                // the selection. For example, row 2 gives 2, a second click on row 2 gives
	                // NONE.
	                if (m_selectedWeaponItem != listItem.Index)
	                {
	                    m_selectedWeaponItem = listItem.Index;

	                }
	                else
	                {
	                    m_selectedWeaponItem = NONE;
	                }
	            });
				i++;
			}


	        UITable syuuriTable = m_weaponListPrefab.GetComponent<UIBase>().GetScript<UITable>("Scroll View____listitem_25_wepon_shuuri/Table");
	        // 修理中のものもインスタンスを生成する.
	        foreach (WeaponData keyValue in BRARIVELApp.InventoryData.WeaponList)
	        {
	            // 修理中のものだけインスタンスを生成
	            if (keyValue.IsRepairing)
	            {
	                // Only weapons flagged IsRepairing get a repair row, so the repair table
	                // mirrors the repair count label.
	                GameObject syuuriInstance = m_weaponListPrefab.GetComponent<UIBase>().InstantiatePrefab(syuuriTable.gameObject, "listitem_25_wepon_syuuri");
	                // Runs when a repair row reports completion. It hides that row, restores the
	                // matching owned-list row, then refreshes the empty notice, the repair count
	                // and the table layout. It does not request the server the way
	                // UpdateWeaponList does.
	                syuuriInstance.GetComponent<Listitem_25_wepon_syuuri>().Init(keyValue, delegate(Listitem_25_wepon_syuuri listItem){
	                    listItem.gameObject.SetActive(false);       // 修理完了ボタンを押したwepon_shop_list_syuuriの参照は消す.


	                    // 修理完了ボタンを押したリストアイテムの修理店舗のリストアイテムの修理ボタンを復活させる.
	                    foreach (Transform child in table.transform)
	                    {
	                        // IDが一致する武器を見つける.
	                        if (child.gameObject.GetComponent<Listitem_23_weapon_list>().PlayerWeapons.ID == listItem.PlayerWeapons.ID)
	                        {
	                            child.gameObject.GetComponent<Listitem_23_weapon_list>().SetRepairActive(false);
	                        }
	                    }

	                    // 修理ラベルのテキストを最新に.
	                    SetRepairLabel();

	                    // 修理数のテキスト更新.
	                    int repnum = 0;
	                    // Recounts from the inventory at callback time, so the label matches
	                    // whatever IsRepairing values the inventory holds then.
	                    foreach(WeaponData weapon in BRARIVELApp.InventoryData.WeaponList)
	                    {
	                        if(weapon.IsRepairing)
	                        {
	                            repnum++;
	                        }
	                    }
	                    m_weaponListPrefab.GetComponent<UIBase>().GetScript<UILabel>("label_02_shuuri").text = repnum.ToString();

	                    // 修理Tableを更新.
	                    UITable table2 = m_weaponListPrefab.GetComponent<UIBase>().GetScript<UITable>("Scroll View____listitem_25_wepon_shuuri/Table");
	                    table2.repositionNow = true;
	                });
	            }
	        }

	        // タブのトグル状態を更新
	        UIButton[] buttons =  m_weaponListPrefab.transform.GetComponentsInChildren<UIButton>(true);
	        // Leaves the first (owned-list) tab on and the second off, matching the 01_list and
	        // 02_repair objects activated above.
	        buttons[0].GetComponent<UIToggle>().value = false;
	        buttons[1].GetComponent<UIToggle>().value = false;
	        buttons[0].GetComponent<UIToggle>().value = true;

	        // eLIST is what OnClickForGoBack and onFinishedForDetail expect once the list is
	        // showing.
	        mode = Weapon_Screen.EMode.eLIST;
		}
	}

	/// <summary>
	/// 一覧から１つ選択した場合の処理.
	/// </summary>
	public void onFinishedForDetail()
	{
		// Pairs each base view with its detail view and flips between them. For example, eSHOP_BUY
		// then eANIMATION gives eSHOP_BUY_DETAIL, and eSHOP_BUY_DETAIL then eANIMATION gives
		// eSHOP_BUY. Any other previous mode leaves mode at eANIMATION.
		if (mode == EMode.eANIMATION)
		{
			if (m_beforeMode == EMode.eDICTIONARY)
			{
				mode = EMode.eDICTIONARY_DETAIL;
			}
			else if (m_beforeMode == EMode.eDICTIONARY_DETAIL)
			{
				mode = EMode.eDICTIONARY;
			}
			else if (m_beforeMode == EMode.eLIST)
			{
				mode = EMode.eLIST_DETAIL;
			}
			else if (m_beforeMode == EMode.eLIST_DETAIL)
			{
				mode = EMode.eLIST;
			}
			else if (m_beforeMode == EMode.eSHOP_BUY)
			{
				mode = EMode.eSHOP_BUY_DETAIL;
			}
			else if (m_beforeMode == EMode.eSHOP_BUY_DETAIL)
			{
				mode = EMode.eSHOP_BUY;
			}
		}
	}
	
	/// <summary>
	/// 武器一覧から図鑑へ.
	/// </summary>
	public void OnClickForGoDictionary()
	{
		// Same guard as the list entry: it hides the top sections and hands m_weaponDataList to
		// the picture book, with Back as its return action.
		if (mode == EMode.eDICTIONARY_LIST_TOP)
		{
            Live2DDisp = false; TalkWindowManager.Remove();
			m_weaponTopObject.transform.Find(WEAPONSHOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONDEVELOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONLIST_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(TOP_LABEL).gameObject.SetActive(false);

            // m_weaponDataList is filled only on the dictionary entry path of Init; otherwise it
            // is the empty list created by the field initializer.
            WeaponDictionaly_Screen.OpenPictureBook(m_weaponDataList, new Action(Back), null, null);

			mode = EMode.eDICTIONARY;
		}
	}

	/// <summary>
	/// 図鑑からから武器一覧へ戻る.
	/// </summary>
	/// 図鑑にある戻るボタンのデリゲートを設定する.
	private void Back()
	{
        // Leaves via the scene stack rather than by changing the mode, since this screen's top
        // view is not showing on the dictionary and list paths.
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);

			//武器屋に戻る為、ホームへ戻る。
			Scenes.ChangeBack();
	}

	/// <summary>
	/// Unlike onFinishedForDetail, this always lands on eDICTIONARY whatever the previous mode was.
	/// </summary>
	public void onFinishedForNextPage()
	{
		if (mode == EMode.eANIMATION)
		{
			mode = EMode.eDICTIONARY;
		}
	}
	
	/// <summary>
	/// Sets eLIST unconditionally, with no eANIMATION check.
	/// </summary>
	private void onFinishedForItemAnime()
	{
		mode = EMode.eLIST;
	}
	
	/// <summary>
	/// The screen change happens only from eSHOP_TOP, but the enter sound plays on every click.
	/// </summary>
	public void OnClickForBuyShop()
	{
		if (mode == EMode.eSHOP_TOP)
		{
            TalkWindowManager.Remove(); Live2DDisp = false;
			m_weaponTopObject.SetActive(false);
			m_developPrefab.SetActive(false);
			m_shopForBuyPrefab.SetActive(true);

			// The shop is initialised, its table data set, and its rows created, in that order,
			// each time it is opened.
			m_weaponBuyBase.Init();
			m_shopForBuyPrefab.GetComponent<wepon_shopping>().SetWeaponShopTable();
			m_shopForBuyPrefab.GetComponent<wepon_shopping>().CreateTable();

			mode = EMode.eSHOP_BUY;

            //武器屋から購入チュートリアル.
            TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.FirstWeaponBuy, null, null);
        }

		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}

	/// <summary>
	/// Also hides the buy prefab, so at most one shop page is active. The enter sound plays even
	/// when the mode check fails.
	/// </summary>
	public void OnClickForSellShop()
	{
		if (mode == EMode.eSHOP_TOP)
		{
            Live2DDisp = false; TalkWindowManager.Remove();
			m_weaponTopObject.SetActive(false);
			m_developPrefab.SetActive(false);
			m_shopForBuyPrefab.SetActive(false);
			m_shopForSellPrefab.SetActive(true);

            m_shopForSellPrefab.GetComponent<weapon_shopping_sell>().Init();

			mode = EMode.eSHOP_SELL;
			//武器屋から売却チュートリアル.
			TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.FirstWeaponSell, null, null);
		}

		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}

	#region Overrides

	/// <summary>
	/// The first instance registers itself; any later one removes its own GameObject and stops
	/// there.
	/// </summary>
	private void Awake()
	{
        if (SharedInstance != null)
        {
            Destroy(gameObject);
            return;
        }


        SharedInstance = this;
	}

    /// <summary>
    /// Live2Dの表示状態.
    /// </summary>
    /// <value>true:表示する、false:表示しない</value>
    public static bool Live2DDisp
    {
        // Write-only. Does nothing when no instance is registered; otherwise toggles the
        // Live2D_Texture object.
        set
        {
            if (SharedInstance == null) return;

            SharedInstance.GetScript<UITexture>("Live2D_Texture").gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// 各オブジェクトの初期化、Live2Dモデルの生成とチュートリアルを行う.
    /// </summary>
    public void Init(bool dicFlag, bool listFlag)
	{
        // プレハブをインスタンス化する
        m_weaponTopObject = this.InstantiatePrefab(this.gameObject, "12_wepon_top");
        // All five sub-screens are created whichever entry path follows, so every later handler
        // can rely on these fields being set.
        m_developPrefab = this.InstantiatePrefab(this.gameObject, "12_wepon_develop");
        m_shopForBuyPrefab = this.InstantiatePrefab(this.gameObject, "12_wepon_shopping");
        m_weaponListPrefab = this.InstantiatePrefab(this.gameObject, "12_wepon_list");
        m_shopForSellPrefab = this.InstantiatePrefab(this.gameObject, "12_wepon_shopping_sell");

		//開拓は最初に表示されることはないので非表示化.
		m_developPrefab.SetActive(false);

		//武器開拓アニメーションをインスタンス化.
		m_developTree = GameObject.Instantiate(Resources.Load("Weapon/Develop/DevelopTree")) as GameObject;
		// Initialises the develop tree straight after loading it from Resources; OnDestroy
		// destroys the instance kept in m_developTree.
		DevelopTree.SharedInstance.Init();

    	Live2DCharaManager.Create(true);
        // Live2D is created and loaded on every path, and OnDestroy removes it.
        Live2DCharaManager.LoadModel("live2d_Model_0013");

		//武器屋トップのチュートリアル.
		TutorialController.UpdatePoint("WEAPON_TOP");

		//武器図鑑から呼ばれた場合
		if(dicFlag == true)
		{
            //武器図鑑リストへ
	        //装備一覧ボタン・イベント設定
	        EventDelegate.Set(m_weaponListPrefab.GetComponent<UIBase>().GetScript<UIButton>("Btn_back").onClick, Back);

            // 武器一覧の配列を初期化
            m_weaponDataList = new System.Collections.Generic.List<WeaponDictionaryData>();

            // 図鑑詳細の配列を初期化
            foreach (Family myFamilyData in MasterDataManager.SharedInstance.Cache.WEAPON.FAMILY)
            {
                // One dictionary entry per master-data weapon family, in master-data order.
                m_weaponDataList.Add(new WeaponDictionaryData(myFamilyData));
            }

	        // The order matters. The mode starts at eTOP, which OnClickForGoList needs; that call
	        // sets eDICTIONARY_LIST_TOP, which OnClickForGoDictionary needs. Swapping the two
	        // calls would make both do nothing.
	        this.OnClickForGoList ();
            this.OnClickForGoDictionary();
        }
		//武器リストから呼ばれた場合
		else if(listFlag == true )
		{
            //リスト完了画面で使う
			//装備一覧ボタン・イベント設定
			EventDelegate.Set(m_weaponListPrefab.GetComponent<UIBase>().GetScript<UIButton>("Btn_back").onClick, Back);	SetWeaponListButton();

			// Owned-weapon count, set once here; repair changes update only the repair label.
			m_weaponListPrefab.GetComponent<UIBase>().GetScript<UILabel>("label_01_shoji").text		= BRARIVELApp.InventoryData.WeaponList.Count.ToString();
			// Same repair count as UpdateInventory. For example, 5 weapons with 1 repairing shows
			// "5" and "1".
			int repnum = 0;
			foreach(WeaponData weapon in BRARIVELApp.InventoryData.WeaponList)
			{
				if(weapon.IsRepairing)
				{
					repnum++;
				}
			}
			
			m_weaponListPrefab.GetComponent<UIBase>().GetScript<UILabel>("label_02_shuuri").text		= repnum.ToString();
	        // Same ordering rule as the dictionary path: eTOP, then eDICTIONARY_LIST_TOP, then
	        // eLIST.
	        this.OnClickForGoList ();
	        this.onClickForGoWeaponList ();
        }
		else
		{
			// The GetComponent<UIBase>() lookups below resolve buttons through the top object's
			// UIBase.
			m_weaponTopObject.AddComponent<UIBase>();
	        //武器屋トップ
	        //開拓
	        EventDelegate.Set(m_weaponTopObject.GetComponent<UIBase>().GetScript<UIButton>("Btn_wepon_shop").onClick, OnClickForGoShop );
	        // Top view: the shop and develop buttons move to eSHOP_TOP and eDEVELOP, and the back
	        // button leaves to home only from eTOP.
	        EventDelegate.Set(m_weaponTopObject.GetComponent<UIBase>().GetScript<UIButton>("Btn_Develop").onClick, OnClickForDevelop );
	        //戻る.
	        EventDelegate.Set(m_weaponTopObject.GetComponent<UIBase>().GetScript<UIButton>("Btn_back").onClick, OnClickForGoHome );

	        //武器商店画面
	        //購入
	        EventDelegate.Set(m_weaponTopObject.GetComponent<UIBase>().GetScript<UIButton>("01/Btn_sell").onClick, this.OnClickForSellShop );
	        // Both sell and buy are checked against eSHOP_TOP, so they work only after
	        // OnClickForGoShop.
	        EventDelegate.Set(m_weaponTopObject.GetComponent<UIBase>().GetScript<UIButton>("02/Btn_buy").onClick, this.OnClickForBuyShop );
	        //武器屋戻る.
	        EventDelegate.Set(m_weaponTopObject.GetComponent<UIBase>().GetScript<UIButton>("Btn_back03").onClick, this.OnClickForGoTop );
	        // The buy and sell back buttons share OnClickForGoBack, which decides what to do from
	        // the current mode.
	        EventDelegate.Set(m_shopForBuyPrefab.GetComponent<wepon_shopping>().GetScript<UIButton>("Btn_back").onClick, this.OnClickForGoBack );
	        EventDelegate.Set(m_shopForSellPrefab.GetComponent<weapon_shopping_sell>().GetScript<UIButton>("Btn_back").onClick, this.OnClickForGoBack );

	        //武器開拓の初期化
	        m_weaponDevelop = m_developPrefab.GetComponentsInChildren<weapon_develop>(true)[0];
	        // The develop screen's callback returns to the top view through OnClickForGoDevelop,
	        // which acts only in eDEVELOP.
	        m_weaponDevelop.Init(null,delegate(weapon_develop para){

	            this.OnClickForGoDevelop();
	        });
	        // Kept so OnClickForBuyShop can initialise the buy page again on each visit.
	        m_weaponBuyBase = m_shopForBuyPrefab.GetComponent<wepon_shopping>();
	        m_weaponBuyBase.Init();

	        // Only the default path shows Live2D and the first-visit line straight away.
	        Live2DDisp = true; this.SetSerif(true);

	        // 武器一覧を表示
	        this.InstantiatePrefab(m_weaponTopObject, "CommonDictionary_Button");

            // ボイスを止める(トップ画面に戻る時は武器屋のボイスを停める).
            Sound_Manager.VO.Stop();
            //武器屋保険屋ボイス(武器屋画面トップ).
            Sound_Manager.VO.Play("vo_0013_201");
		}
    }

    /// <summary>
    /// セリフの処理
    /// </summary>
    /// <param name="isfirst"></param>
    private void SetSerif(bool isfirst)
    {
        // Creates the talk window under the top object's parent only if no child with the default
        // clone name exists, so repeated calls reuse one window.
        if (m_weaponTopObject.transform.parent.transform.Find("TalkWindow(Clone)") == null)
        {
            TalkWindowManager.Create(m_weaponTopObject.transform.parent.gameObject);
            m_weaponTopObject.transform.parent.transform.Find("TalkWindow(Clone)").gameObject.SetActive(true);
        }

        // ★会話テキストの設定
        if(isfirst)
        {
            // isfirst picks the line key: WEAPON_TOP_00 for arriving at the top, WEAPON_TOP_01 for
            // returning to it.
            TalkWindowManager.UpdateMessage(Localization.Get("CAST_NAME_00000013"), Localization.Get("WEAPON_TOP_00"), ETextWindowType.eTalk);       // 初めてこの画面にやってきた時の奈々の反応
        }
        else
        {
            TalkWindowManager.UpdateMessage(Localization.Get("CAST_NAME_00000013"), Localization.Get("WEAPON_TOP_01"), ETextWindowType.eTalk);       // 武器屋に戻って来た時の奈々の反応
        }
    }

	public void OnClickForGoDevelop()
	{
		// Returns from develop to the top view. The tutorial point and the sound below run on
		// every call, whatever the mode.
		if (mode == EMode.eDEVELOP)
		{
			//武器屋画面TOPを表示
			m_weaponTopObject.SetActive(true);
			//Prefabを非表示化
			m_developPrefab.SetActive(false);
			
            // Only the develop label inside the top object is hidden; the top label keeps its
            // previous state.
            m_weaponTopObject.transform.Find(WEAPONDEVELOP_LABEL).gameObject.SetActive(false);

			Live2DDisp = true; this.SetSerif(true);

			//マルチタップを許可しない.
			Input.multiTouchEnabled = false;
			
			//表示状態を管理する値を初期化.
			mode = EMode.eTOP;
		}
        TutorialController.UpdatePoint("WEAPON_DEVELOP_TAP");

        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}

	/// <summary>
	/// Moves from eTOP to the buy/sell chooser; the sound plays even when the mode check fails.
	/// </summary>
	public void OnClickForGoShop()
	{
		if (mode == EMode.eTOP)
		{
            m_weaponTopObject.transform.Find(TOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONSHOP_LABEL).gameObject.SetActive(true);
			
			SetSerif(false);

			mode = EMode.eSHOP_TOP;
		}

		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}
	
	/// <summary>
	/// Opens the list/dictionary chooser. It plays no sound because Init calls it directly on two
	/// entry paths.
	/// </summary>
	public void OnClickForGoList()
	{
		if (mode == EMode.eTOP)
		{
			m_weaponTopObject.transform.Find(TOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONLIST_LABEL).gameObject.SetActive(true);
			
			SetSerif(false);

			mode = EMode.eDICTIONARY_LIST_TOP;
		}
	}
	
	public void OnClickForGoTop()
	{
		// The list chooser and the shop chooser both return to the top label with the first-visit
		// line. In eTOP, or any other mode, only the cancel sound plays.
		switch(mode)
		{
		case EMode.eDICTIONARY_LIST_TOP:
			//一覧画面からハブに戻る場合.
			
			m_weaponTopObject.transform.Find(WEAPONSHOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONDEVELOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONLIST_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(TOP_LABEL).gameObject.SetActive(true);
			
			SetSerif(true);

			mode = EMode.eTOP;
			break;
		case EMode.eSHOP_TOP:
			//購入・売却選択場面からハブに戻る場合.
			
			m_weaponTopObject.transform.Find(WEAPONSHOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONDEVELOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONLIST_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(TOP_LABEL).gameObject.SetActive(true);
			
			SetSerif(true);

			mode = EMode.eTOP;
			break;
		case EMode.eTOP:
			//戻るを押してハブに戻る場合

			break;
		}
		
		//戻るボタンを押したら、一つ前画面に戻る
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}
	
	public void OnClickForGoHome()
	{
		// Leaves the scene only from eTOP. It clears the global UICamera handlers before the scene
		// change, then plays the exit voice.
		if (mode == EMode.eTOP)
		{
            ClearUICameraEvent();
            Scenes.Change(ESceneID.eHOME);

            //ボイス停止.
             Sound_Manager.VO.Stop();
             //保険屋ボイス(武器屋から出た時に言う).
             Sound_Manager.VO.Play("vo_0013_202");
        }
	}
	
	private void DisplayNANAO()
	{
        Live2DDisp = true; this.SetSerif(false);
	}
	
	public void OnClickForGoBack()
	{
		// From the list or dictionary, only the cancel sound plays. Buy and sell return to the
		// shop chooser in eSHOP_TOP; develop returns to the top label in eTOP.
		switch(mode)
		{
		case EMode.eLIST:		//武器一覧からハブに戻る場合.
		case EMode.eDICTIONARY:
			break;
		case EMode.eSHOP_BUY:	//購入場面からトップに戻る場合.
		case EMode.eSHOP_SELL:	//売却場面からトップに戻る場合.
			// Shows Live2D with the return line before the shop label is turned back on.
			DisplayNANAO();
			
			m_weaponTopObject.transform.Find(WEAPONDEVELOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(TOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONLIST_LABEL).gameObject.SetActive(false);
			m_shopForBuyPrefab.SetActive(false);
			m_shopForSellPrefab.SetActive(false);
			
			m_weaponTopObject.SetActive(true);
			m_weaponTopObject.transform.Find(WEAPONSHOP_LABEL).gameObject.SetActive(true);

			mode = EMode.eSHOP_TOP;
			break;
		case EMode.eDEVELOP:	//開拓場面からトップに戻る場合.
			// SetSerif(true) below replaces the return line DisplayNANAO sets with the first-visit
			// line.
			DisplayNANAO();
			m_developPrefab.SetActive(false);
			m_weaponTopObject.transform.Find(TOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONLIST_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONSHOP_LABEL).gameObject.SetActive(false);
			m_weaponTopObject.transform.Find(WEAPONDEVELOP_LABEL).gameObject.SetActive(false);
			
			SetSerif(true);
			
			m_weaponTopObject.SetActive(true);
			m_weaponTopObject.transform.Find(TOP_LABEL).gameObject.SetActive(true);

            //戻ってきたら武器開拓ボタン部分のチュートリアル更新.
            TutorialController.UpdatePoint("WEAPON_DEVELOP_TOP");

			mode = EMode.eTOP;
			break;
		}
	
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}
	
	public void OnClickForDevelop()
	{
		// Develop needs multi-touch, which is enabled here and disabled again by
		// OnClickForGoDevelop and OnDestroy.
		if (mode == EMode.eTOP)
		{
			//非表示.
			Live2DDisp = false; TalkWindowManager.Remove();
			//武器屋画面TOPを非表示
			m_weaponTopObject.SetActive(false);
			//Prefabを表示
			m_developPrefab.SetActive(true);
			//武器開拓生成と状態変更を行う.
			m_weaponDevelop.GoDevelopScreen();
			//表示状態を管理する値を初期化.
			mode = EMode.eDEVELOP;
			
			//マルチタップを許可する.
			Input.multiTouchEnabled = true;
		}

		Sound_Manager.SE.PlaySE(ESEKind.eENTER);

        //武器開拓画面にいくとき
        TutorialController.UpdatePoint("WEAPON_DEVELOP_TOP");
	}
	
	/// <summary>
	/// Restores multi-touch, drops the inventory listener, and destroys the develop tree, Live2D,
	/// the table rows and the UICamera handlers.
	/// </summary>
	protected override void OnDestroy()
	{
		//マルチタップを戻す。
		Input.multiTouchEnabled = false;

		// Checked because the inventory object may not exist when the screen closes.
		if( BRARIVELApp.InventoryData != null )
			BRARIVELApp.InventoryData.InventoryUpdateListener = null;

		//武器開拓ツリーを消す
		if (m_developTree != null)
		{
			Destroy(m_developTree);
			m_developTree = null;
		}

		//Live2Dの消去.
		Live2DCharaManager.Remove();
		
		base.OnDestroy();

        // Guarded inside ClearTable against a list prefab that Init never created.
        ClearTable();
        ClearUICameraEvent();
    }


    /// <summary>
    /// Assigning null to the three static UICamera delegates drops every subscriber, not only those
    /// from this screen.
    /// </summary>
    private static void ClearUICameraEvent()
    {
        // UICameraのonPress・onDrag・onDragEndのイベントを解除する。
        UICamera.onPress = null;
        UICamera.onDrag = null;
        UICamera.onDragEnd = null;

    }

	#endregion	// Overrides
}
