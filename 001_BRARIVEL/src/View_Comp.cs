/*
 * Wires the limit-break screen's buttons and forwards each result to
 * Screen_Majin_Comp.SharedInstance. Choosing a base lets Screen_Majin_Comp enable the material
 * button. That button opens the part panel, whose callback PostConfirmPart opens the material list
 * with DispCost as its callback. The execute button checks yen against cDefaultCost and asks for
 * confirmation before FuncLimitBreak runs. Yen is shown on two labels with the same number, and
 * the visible one switches to the red label when funds are short.
 */
using UnityEngine;

public class View_Comp : UIBase
{
	/// <summary>ユーザー円(非表示)</summary>
	public UILabel	m_labUserYen;
	/// <summary>ユーザー円(赤表示)</summary>
	public UILabel	m_labUserYenRed;
	/// <summary>コスト</summary>
	public UILabel	m_labCostYen;

	/// <summary>
	/// Found by child name in Start; SetEnableBuiBtn and SetEnableCompBtn need Start to have run
	/// first.
	/// </summary>
	private UIButton m_btnBuiMajin;
	private UIButton m_btnCompOk;

	private void Start ()
	{
		//各ボタン取得
		m_btnBuiMajin		= GetScript<UIButton>("Btn_bui_majin");
		m_btnCompOk			= GetScript<UIButton>("Btn_composition_ok");

		//戻る
		EventDelegate.Add(GetScript<UIButton>("Btn_back").onClick,
		                  new EventDelegate.Callback(DidTapBack));
		//ベース魔神を選ぶ
		EventDelegate.Add(GetScript<UIButton>("Btn_base_majin").onClick,
		                  new EventDelegate.Callback(DidTapSelectBase));
		//突貫箇所を選択に行く
		EventDelegate.Add(m_btnBuiMajin.onClick,
		                  new EventDelegate.Callback(DidTapSelectPart));
		//突貫実行する
		EventDelegate.Add(m_btnCompOk.onClick,
		                  new EventDelegate.Callback(DidTapCompOK));

		//初期はベース魔神が設定されてない為、真っ白
		m_btnBuiMajin.isEnabled = false;
		m_btnCompOk.isEnabled = false;
		InitDispYen();
	}

	/// <summary>
	/// ベース魔神選択を押した
	/// </summary>
	private void DidTapSelectBase()
	{
		//選択中の魔神を引渡し、ベース魔神を選択する
		Majin currentMajin = Screen_Majin_Comp.SharedInstance.GetBaseMajin();
		GameObject selectList = UpdateView("Panel_CompSelectBase", AnimeType.NONE);
		// After a base pick, InitDispYen resets the cost label to 0; eBody is passed as the part
		// for the base list.
		selectList.GetComponent<Panel_CompSelectBase>().Init(ECompSelectType.eBase, currentMajin, GameDefine.EMajinPart.eBody, InitDispYen);
	}

	/// <summary>
	/// 突貫パーツ選択を押した
	/// </summary>
	private void DidTapSelectPart()
	{
		//突貫パーツを選択する
		GameObject selectList = UpdateView("Panel_CompSelectPart", AnimeType.NONE);
		selectList.GetComponent<Panel_CompSelectPart>().Init(PostConfirmPart);
	}

	/// <summary>
	/// 戻る
	/// </summary>
	private void DidTapBack()
	{
		Scenes.Change(ESceneID.eMAJIN_TOP);
	}

	/// <summary>
	/// 突貫ボタンを押した
	/// </summary>
	private void DidTapCompOK()
	{
		//ユーザー円が足りるかのチェック
		if(BRARIVELApp.InventoryData.Yen < Screen_Majin_Comp.cDefaultCost)
		{
			//足りていない
			PopupManager.Create<PopupOK>("PopupOK").Init(
				"所持金が足りません。", ()=> {			
					
					}, true);
			return;
		}

		// FuncLimitBreak runs only on yes; no does nothing.
		PopupManager.Create<PopupYN>("PopupYN").Init("限界突破を行いますか？", DidLimitBreak, ()=> { }, false);
	}

	/// <summary>
	/// 突貫
	/// </summary>
	private void DidLimitBreak()
	{
		Screen_Majin_Comp.SharedInstance.FuncLimitBreak();
	}


	/// <summary>
	/// パーツ選択結果を受け、情報更新を行う
	/// </summary>
	private void PostConfirmPart()
	{
		//格納していた予定パーツを受け。選択を行う
		GameDefine.EMajinPart curentMajinPart = Screen_Majin_Comp.SharedInstance.SelectPart;
		//選択中の魔神を引き渡す
		Majin currentMajin = Screen_Majin_Comp.SharedInstance.GetBaseMajin();
		GameObject selectList = UpdateView("Panel_CompSelectBase", AnimeType.NONE);
		selectList.GetComponent<Panel_CompSelectBase>().Init(ECompSelectType.eBui, currentMajin, curentMajinPart, DispCost);
	}


	/// <summary>
	/// ユーザー円表示初期化
	/// </summary>
	public void InitDispYen()
	{
		m_labUserYen.text		= BRARIVELApp.InventoryData.Yen.ToString();
		m_labUserYenRed.text	= BRARIVELApp.InventoryData.Yen.ToString();
		// Cost reads 0 until a material is picked and DispCost writes cDefaultCost.
		m_labCostYen.text		= "0";
		m_labUserYen.gameObject.SetActive(true);
		m_labUserYenRed.gameObject.SetActive(false);
	}

	/// <summary>
	/// 必要費用の表示
	/// </summary>
	private void DispCost()
	{
		//表示更新
		bool isOver = (BRARIVELApp.InventoryData.Yen < Screen_Majin_Comp.cDefaultCost);
		m_labUserYen.gameObject.SetActive(!isOver);
		m_labUserYenRed.gameObject.SetActive(isOver);

		m_labCostYen.text = Screen_Majin_Comp.cDefaultCost.ToString();
	}

	/// <summary>
	/// 突貫素材ボタンのEnable更新
	/// </summary>
	/// <param name="enable">true->enable</param>
	public void SetEnableBuiBtn(bool enable)
	{
		m_btnBuiMajin.isEnabled = enable;
	}

	/// <summary>
	/// 突貫ボタンのEnable更新
	/// </summary>
	/// <param name="enable">true->enable</param>
	public void SetEnableCompBtn(bool enable)
	{
		m_btnCompOk.isEnabled = enable;
	}
}
