/*
 * Runs the limit-break screen. It holds a base Majin and a material Majin picked through
 * View_Comp's panels and shows both through m_majinView. Once both are set, it raises the chosen
 * part's level cap and rarity, removes the material from the deck and plays a timed effect.
 * View_Comp reaches it through the static SharedInstance set in Awake. Start must run before
 * SetBaseMajin or SetBuiMajin, because those enable buttons on the m_objView it loads. Choosing a
 * new base clears the material, so the material has to be picked after the base.
 */
using UnityEngine;
using System.Collections;

public class Screen_Majin_Comp : UIBase
{
	/// <summary>
	/// Assigned by the first instance to wake; View_Comp calls every screen method through this
	/// field.
	/// </summary>
	public static Screen_Majin_Comp SharedInstance;
	
	////////////////////////////////////////
	//シリアライズ保持//////////////////////
	public MajinModelView m_majinView;
	////////////////////////////////////////

	/// <summary>必要費用</summary>
	public static readonly int cDefaultCost = 1000;

	private View_Comp m_objView;

	/// <summary>演出待ち時間1</summary>
	private float cWaitDirection01 = 1.5f;
	/// <summary>演出待ち時間2</summary>
	private float cWaitDirection02 = 5f;

	/// <summary>突貫演出Obj</summary>
	[SerializeField]
	private GameObject m_prfMajinDirection;

	/// <summary>ベースになる魔神情報</summary>
	private Majin m_baseMajin = null;
	/// <summary>素材になる魔神情報</summary>
	private Majin m_buiMajin = null;

	/// <summary>突貫対象の魔神パーツ</summary>
	private GameDefine.EMajinPart m_selectParts;
	public GameDefine.EMajinPart SelectPart
	{
		get
		{
			return m_selectParts;
		}
		set
		{
			m_selectParts = value;
		}
	}
	
	#region MONOBEHAVIOUR METHODS
	
	private void Awake ()
	{
		// A second instance destroys its own GameObject and returns before it can overwrite
		// SharedInstance.
		if (SharedInstance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		SharedInstance = this;
	}
	
	private void Start ()
	{
		//基礎UI読み込み
		GameObject viewObj = UpdateView("View_Comp", AnimeType.NONE);
		m_objView = viewObj.GetComponent<View_Comp>();
		m_baseMajin	= null;
		m_buiMajin	= null;
		
		FadeManager.instance.FadeIn();
	}
	#endregion
	
	#region PUBLIC METHODS
	
	/// <summary>
	/// ベースになる魔神を設定
	/// </summary>
	/// <param name="majin">魔神データ</param>
	public void SetBaseMajin(Majin majin)
	{
		m_baseMajin = majin;
		// A null base enables no buttons, but the material reference and its model are still
		// cleared below.
		if(m_baseMajin != null)
		{
			m_majinView.PlayBaseMajin(m_baseMajin, "2DUI");
			m_objView.SetEnableBuiBtn(true);
		}

		//違う魔神を変更した場合、素材情報をリセットする
		m_buiMajin = null;
		m_majinView.ReleaseBuiMajin();
	}
	/// <summary>
	/// ベースになる魔神を取得
	/// </summary>
	/// <returns>ベース魔神情報</returns>
	public Majin GetBaseMajin()
	{
		return m_baseMajin;
	}
	/// <summary>
	/// 素材になる魔神を設定
	/// </summary>
	/// <param name="majin">魔神データ</param>
	public void SetBuiMajin(Majin majin)
	{
		m_buiMajin = majin;
		// A null material leaves the execute button as it was.
		if(m_buiMajin != null)
		{
			m_majinView.PlayBuiMajin(m_buiMajin, "2DUI");
			m_objView.SetEnableCompBtn(true);
		}
	}
	/// <summary>
	/// 素材になる魔神を取得
	/// </summary>
	/// <returns>素材魔神情報</returns>
	public Majin GetBuiMajin()
	{
		return m_buiMajin;
	}

	/// <summary>
	/// 限界突破
	/// </summary>
	public void FuncLimitBreak()
	{
		if(m_baseMajin == null || m_buiMajin == null)
		{
			//ベースABがセットされていない場合は処理を行わない
			return;
		}

		//指定したパーツの突貫を行う
		//ベース魔神の指定部分に材料魔神を素材にレベル付加する
		//素材魔神は削除
		MajinParts baseParts = m_baseMajin.MajinPartsArray[(int)m_selectParts];

		// The part is found by casting m_selectParts to int as the MajinPartsArray index, so it
		// has to be set before this runs.
		baseParts.LvLimit += GameDefine.cValueLimitBreak;				//突貫ラインアップ
		baseParts.Rarity++;												//レア度加算
		baseParts.IsLimitBreak = true;									//限界突破フラグ

		// The material is removed at once, before the effect coroutine starts, so the deck change
		// does not wait for the animation.
		GameStateManager.UserData.m_deckBuilder.RemoveMajin(m_buiMajin);	//素材は消えてもらう
		StartCoroutine(ExecMajinDirection());
	}
	
	/// <summary>
	/// 融合演出
	/// </summary>
	/// <returns></returns>
	private IEnumerator ExecMajinDirection()
	{
		// Both models are hidden first so that only the effect object is shown.
		m_majinView.ReleaseBaseMajin();
		m_majinView.ReleaseBuiMajin();

		Sound_Manager.SE.PlaySE(ESEKind.eEXP_UP, false);

		//武器一体化演出
		GameObject objDirection			= (GameObject)Instantiate(m_prfMajinDirection);
		MajinDirection	majinDirection	= objDirection.GetComponent<MajinDirection>();

		// Timeline: parts appear 1.5 s after the effect spawns, then 5 s more pass, so the popup
		// comes 6.5 s after the start.
		yield return new WaitForSeconds(cWaitDirection01);

		majinDirection.PlayMajinParts(m_baseMajin);

		Sound_Manager.SE.PlaySE(ESEKind.eOWN_PHASE, false);

		yield return new WaitForSeconds(cWaitDirection02);

		Destroy(objDirection);
		// Clears both Majin references, so the next limit break needs a fresh base and material
		// choice.
		ReleaseModel();	//演出終了で魔神表示を開放

		PopupManager.Create<PopupOK>("PopupOK").Init("限界突破に成功しました。", ()=>{
						//初期表示にする
			m_objView.InitDispYen();
						}, true);
	}

	/// <summary>
	/// モデルデータを開放する
	/// </summary>
	public void ReleaseModel()
	{
		m_baseMajin = null;
		m_buiMajin = null;
		
		m_majinView.ReleaseBaseMajin();
			m_majinView.ReleaseBuiMajin();
	}
	
	#endregion
	
}
