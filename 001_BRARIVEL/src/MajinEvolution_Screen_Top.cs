/*
 * Drives the majin evolution screen. Init sets up the capsule, a majin list, the monitors, the
 * back button and the decide button. Picking a majin makes it the base. The decide button opens an
 * evolution tree whose chosen part starts the EvolutionPlay sequence. Update enables the button
 * only after the evolution tutorial is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using BRARIVEL.Net.Classes;

public class MajinEvolution_Screen_Top : Majin_Screen_Base
{
    #region データ
	private MajinDecideButtonSet	buttonSet;

    public static MajinEvolution_Screen_Top SharedInstance;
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

		// 鬼リスト
        InitMajinList( (item)=> {
            // Tapping the majin that is already the base does nothing.
            if (m_baseMajin == item.MajinData) { return; }
			SelectBaseMajin( item.MajinData, true );
		}, (majin)=>{
            
            // The second callback returns true only for a majin with at least one non-null part
            // whose master data has a non-empty RECIPE.
            foreach( DemonPartsData parts in majin.DemonPartsList)
            {
                if (parts == null) { continue; }
                if (parts.MstData.RECIPE.Length > 0) { return true; }
            }
            return false;
        });

		// メインモニター
		InitMainMonitor (Localization.Get ("MAJIN_EVOLUTION_TITLE"));
		m_mainMonitor.LabelTips = Localization.Get ("MAJIN_EVOLUTION_TIPS00");
		m_mainMonitor.IsPriceDisp = false;

		// パーツモニター
		InitPartsMonitor();

		EventDelegate.Add( GetScript<UIButton>("Btn_back").onClick, DidTapBack );

		buttonSet = gameObject.GetComponentInChildren<MajinDecideButtonSet>();
		buttonSet.Init( MajinDecideButtonSet.Mode.Select, DidTapExecution );
	
		m_capsule.PlayAnim ("capsule_Idling", null );

		TutorialController.UpdatePoint("MAJIN_EVOLUTION_TOP");

	}

    private void Update()
    {

        // Until the tutorial is cleared, the button's mode and enabled state are not updated here.
        if (!TutorialController.IsClear(TutorialDefine.MajinEvolution))
        {
            return;
        }
        
        buttonSet.SetMode(MajinDecideButtonSet.Mode.Select);
        buttonSet.IsEnabled = IsExecution ();
    }
    //　戻る
    private void DidTapBack()
	{	    

		if(m_materialList != null) // 素材リストが開いていれば素材リストを閉じる
		{
			RemoveMaterialList ();
		}
		else // 素材リストが閉じている場合は一つ前の画面に戻る
		{
			Scenes.Change (ESceneID.eMAJIN_TOP);
			// SE
			Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
		}
	}
	// 決定
	private void DidTapExecution()
    {
        MajinEvolutionTree_View tree = InstantiatePrefab(gameObject,"MajinEvolutionTree_View").GetComponent<MajinEvolutionTree_View>();

        // The first tree callback does nothing; only the second, which takes the chosen part,
        // starts the evolution sequence.
        tree.Init(m_baseMajin, (itme)=>{

        }, (parts) =>
        {
            StartCoroutine(EvolutionPlay( parts ));
        });

        TutorialController.UpdatePoint("MAJIN_EVOLUTION_TAP_EXEC");
    }

	// 決定可能か
	private bool IsExecution()
	{
        // The decide button needs a selected base majin and nothing else.
        if (m_baseMajin == null) { return false; }

        return true;
    }

	// 進化の演出
	private IEnumerator EvolutionPlay (DemonPartsData parts)
	{
		// Input is locked for the whole sequence. One second into the capsule animation, the base
		// is re-selected from inventory by ID. After the animation's callback clears bWait, the
		// selection is cleared, the list is refreshed and the result popup is shown.
		LockInputManager.SharedInstance.IsLock = true;

        bool bWait = true;
        m_capsule.PlayAnim("capsule_effect1", () => { bWait = false; });

        yield return new WaitForSeconds(1.0f);

        SelectBaseMajin(BRARIVELApp.InventoryData.GetDemonDataFromID(this.m_baseMajin.ID),true);   
 
        while (bWait) { yield return null; }

        SelectBaseMajin(null, true);

        m_majinList.UpdateList();

        PopupManager.Create<PopupOKMajinEvol>("PopupOKMajin").Init(parts, Localization.Get("MAJIN_EVOLUTION_RESULT"), ()=> { });

        LockInputManager.SharedInstance.IsLock = false;
        Sound_Manager.VO.Play("vo_0012_209");
    }

    #endregion

}
