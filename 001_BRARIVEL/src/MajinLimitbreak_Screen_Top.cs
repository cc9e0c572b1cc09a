/*
 * Drives the majin limit-break screen in two steps. With no material list open, the decide button
 * is in Select mode and opens a list of material majin for the chosen base. With the list open, it
 * is in Enter mode and shows a confirm popup with the cost and warnings. On confirm, an arouse
 * request is sent; on success, LimitbreakPlay animates the capsule, shows the result and refreshes
 * the list and money label. IsExecution gates the button in both steps, and Update re-applies it
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL.Net.Classes;

public class MajinLimitbreak_Screen_Top : Majin_Screen_Base
{
    #region データ
	private MajinDecideButtonSet	buttonSet;

	public static MajinLimitbreak_Screen_Top SharedInstance;
    #endregion

	#region メソッド
	/// <summary>
	/// Awake this instance.
	/// </summary>
	//================================================================================
	void Awake()
	{
		if (SharedInstance != null)
		{
			Destroy(gameObject);
			return;
		}

		SharedInstance = this;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	//================================================================================
	public void Init()
	{
		// カプセル
		InitCapsule();

		// メインモニター
		InitMainMonitor (Localization.Get ("MAJIN_LIMITBREAK_TITLE"));
		m_mainMonitor.LabelTips = Localization.Get ("MAJIN_LIMITBREAK_TIPS00");
		m_mainMonitor.LabelTipsLimitbreak = Localization.Get ("MAJIN_LIMITBREAK_TIPS01");

		// パーツモニター
		InitPartsMonitor();

        // 鬼リスト
        InitMajinList(DidTapItemMajin, null);

		EventDelegate.Add( GetScript<UIButton>("Btn_back").onClick, DidTapBack );
        buttonSet = gameObject.GetComponentInChildren<MajinDecideButtonSet>();
		buttonSet.Init( MajinDecideButtonSet.Mode.Select, DidTapExecution );

        TutorialController.UpdatePoint("MAJIN_LIMITBREAK_TOP");

        TutorialController.TutorialPlay(TutorialDefine.FirstMajinLimitbreak);
    }

    private void DidTapItemMajin(Majin_ListItem_Majin item)
    {
        if (m_baseMajin == item.MajinData) { return; }
        SelectBaseMajin(item.MajinData, true);

        // The price is looked up by the base majin's AROUSE_PRICE. The labels are cleared first,
        // so a missing price leaves them blank.
        MstPrice.Item price = MasterDataManager.SharedInstance.Cache.PRICE.GetDataFromCN(m_baseMajin.MstData.AROUSE_PRICE);

        m_mainMonitor.SetLabelPrice(0);
        m_mainMonitor.ClearDifferenceLimit();
        if( price == null) { return; }
        // Price and the new level cap are shown only while breaks remain. For example, LvLimit 50
        // with AROUSE_LEVEL 10 shows 60.
        if( m_baseMajin.LimitBreakCount < m_baseMajin.MstData.AROUSE_COUNT )
        {
            m_mainMonitor.SetLabelPrice(price.Yen);
            m_mainMonitor.SetDifferenceLimit(m_baseMajin.LvLimit + m_baseMajin.MstData.AROUSE_LEVEL);
        }
    }

    /// <summary>
    /// The button mode follows whether the material list is open, so the first tap opens it and the
    /// next tap confirms.
    /// </summary>
    private void Update()
    {
        if (m_materialList == null)
        {
			buttonSet.SetMode(MajinDecideButtonSet.Mode.Select);
        }
        else
        {
            buttonSet.SetMode(MajinDecideButtonSet.Mode.Enter);
        }
        buttonSet.IsEnabled = IsExecution ();
    }
    //　戻る
    private void DidTapBack()
	{	    
		Scenes.Change (ESceneID.eMAJIN_TOP);
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}

    /// <summary>
    /// Closes the material list, re-evaluates the button and clears the cap and price labels. It
    /// does nothing when no list is open.
    /// </summary>
    private void DidTapBackMaterialList()
    {
        if (m_materialList != null) // 素材リストが開いていれば素材リストを閉じる
        {
            RemoveMaterialList();
            buttonSet.IsEnabled = IsExecution();

            m_mainMonitor.ClearDifferenceLimit();
            m_mainMonitor.SetLabelPrice(0);
        }
    }
    
	// 決定
	private void DidTapExecution()
	{
		if (m_materialList == null)
		{
			// Tapping an item makes it the material. Closing the list re-selects the same base to
			// refresh the monitors.
			InitMaterialListLimitbreak(m_baseMajin, (item)=> { SelectMaterialMajin(item.MajinData); }, ()=>{ 
                RemoveMaterialList();
                SelectBaseMajin(this.m_baseMajin, true); 
            });
        }
		else
		{
			// 通常限界突破の場合、消費ゴールドの算出について。
			// 1. 同じ鬼を選択した場合、消費YENマスタから参照されるYENが消費YEN。
			MstPrice.Item price = MasterDataManager.SharedInstance.Cache.PRICE.GetDataFromCN(m_baseMajin.MstData.AROUSE_PRICE);

			PopupChangeInventory pop = PopupManager.Create<PopupChangeInventory>("PopupChangeInventory");
            pop.Init(Localization.Get("MAJIN_LIMITBREAK_CONFIRM"), ()=> {
                Arouse ab = new Arouse();
                ab.DEMON_ID = this.m_baseMajin.ID;
                ab.STUFF_DEMON_ID = this.m_materialMajin.ID;
                // The request sends the base ID, the material ID and the price item's CN.
                ab.ITEM_CN = price.CN;

                ReqInventoryArouseDemon req = new ReqInventoryArouseDemon();
                req.AROUSE = new Arouse[] { ab };
                // On an error the callback simply returns, and no animation runs.
                req.OnFinishEvent += (bool bError) =>
                {
                    if (bError)
                    {
                        return;
                    }
                    StartCoroutine(this.LimitbreakPlay());


                };
                NetworkManager.ConnectBy(req);
            }, () => { });

            // Bit 0 is rarity 300 or more, bit 1 evolved, bit 2 limit-broken, bit 3 level above 1.
            // For example, an evolved level 5 material gives 0b1010, 10.
            int warning = 0;
            DemonData demonData = m_materialMajin;
            if (demonData.Rarity >= 300)warning |= (1 << 0);
            if (demonData.IsEvolution) warning |= (1 << 1);
            if (demonData.IsLimitBreak) warning |= (1 << 2);
            if (demonData.Level > 1) warning |= (1<< 3);

            if (warning != 0)
            {
                string warningLabel = string.Empty;
                // Warnings are listed in the order rarity, level, limit break, evolution, which
                // differs from the bit order.
                if( (warning & (1<<0)) != 0)
                    warningLabel += Localization.Get("MAJIN_WARNING_RARITY_R") + "\n";
                if ((warning & (1 << 3)) != 0)
                    warningLabel += Localization.Get("MAJIN_WARNING_LEVEL") + "\n";
                if( (warning & (1 << 2)) != 0)
                    warningLabel += Localization.Get("MAJIN_WARNING_LIMITBREAK") + "\n";
                if ((warning & (1 << 1)) != 0)
                    warningLabel += Localization.Get("MAJIN_WARNING_EVOLUTION") + "\n";
                

                pop.WarningLabel=warningLabel;
            }
            
            ItemData resItem = new ItemData( price.CN, 1);
			// Each row shows the item name, how many of that item the player owns, and the
			// required count from the price entry.
			pop.AddItem(resItem.Name, BRARIVELApp.InventoryData.GetItemCountFromAliasCN( price.CN ), price.COUNT);
		}
	}
    #endregion

 
	// 決定可能か
	private bool IsExecution()
	{
		// Before the list opens, a base is needed that has breaks left, a price entry, enough yen
		// and a material. Once the list is open, a material is needed that is neither in a deck
		// nor in custody.
		if (m_materialList == null) {
			// ベースとなる鬼が存在しなければ決定はできない
			if (m_baseMajin == null) { return false; }

			// この鬼は限界突破出来るか
			if (m_baseMajin.LimitBreakCount >= m_baseMajin.MstData.AROUSE_COUNT) { return false; }

			// 金額マスタに該当IDがなければ不可能
			MstPrice.Item price = MasterDataManager.SharedInstance.Cache.PRICE.GetDataFromCN(m_baseMajin.MstData.AROUSE_PRICE);
			if (price == null) { return false; }

			// YENがなければ不可能
			if (price.Yen > BRARIVELApp.InventoryData.Yen) { return false; }

            // 素材があるか
            if (!IsMaterial()) {  return false;  }
        }
		else
		{
			if( m_materialMajin == null ) { return false; }

            // 選択した鬼がデッキ参照されているなら不可能
            if( BRARIVEL.Net.NetworkManager.ResponseCache.DECK.IsDeckJoin( m_materialMajin ) == true) { return false; }

            // 鬼保管庫にあるなら不可
            if (m_materialMajin.Custody == true) { return false; }

        }

        return true;
	}


	// 限界突破の演出
	private IEnumerator LimitbreakPlay ()
	{
		LockInputManager.SharedInstance.IsLock = true;
		// The inventory copy is taken before the animation and is later used both for the model
		// and to re-select the base.
		DemonData demonData = BRARIVELApp.InventoryData.GetDemonDataFromID (m_baseMajin.ID);
        //現在のパーツをサーバーから受け取ったものから生成しているため、ID・成長値が取得出来ません。仮の対応として、
        //パーツを生成する前に保存して生成させています。

        bool bWait = true;
		m_capsule.PlayAnim ("capsule_effect1", ()=>{
			bWait = false;
		});

		yield return new WaitForSeconds (1.0f);

        // Replaces the capsule model one second in, partway through the capsule animation.
        this.GetScript<MajinModelCtrlCapsule>("PartsCtrl").PlayMajinParts(demonData, "2DUI", null);

        while (bWait == true) { yield return null;}

		RemoveMaterialList ();

		buttonSet.IsEnabled = IsExecution ();

        // The list refresh, the re-selection and the money label update run in this popup's
        // callback.
        PopupManager.Create<PopupOKMajinLimitbreak> ("PopupOKMajin").Init (demonData, m_baseMajin, () => {
			// リストを再生成
			m_majinList.UpdateList();
			// ベースに選択している鬼を再選択
			SelectBaseMajin(demonData,false);
            // リストを閉じてから再選択する
            // モニターを消費後に更新する
            m_mainMonitor.SetLabelMoney(BRARIVELApp.InventoryData.Yen);
        }); 
		// Input is unlocked right after the popup is created, not when it is closed.
		LockInputManager.SharedInstance.IsLock = false;

		Sound_Manager.VO.Play ("vo_0012_208");
	}
    /// <summary>
    /// True when the inventory holds another majin, by ID, with the same CN as the base that is not
    /// in a deck. Custody is not checked here.
    /// </summary>
    private bool IsMaterial() {
        if (m_baseMajin == null)return false;

        foreach (DemonData data in BRARIVELApp.InventoryData.DemonList) {
            if (data.ID == m_baseMajin.ID) { continue; }
            if (data.CN != m_baseMajin.CN) {  continue;  }

            // デッキ参照チェック
            if (BRARIVEL.Net.NetworkManager.ResponseCache.DECK.IsDeckJoin(data) == true) { continue; }

            return true;
        }

        return false;
    }
}
