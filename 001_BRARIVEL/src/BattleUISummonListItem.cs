/*
 * List entry that shows one majin in the summon list as a book page. Awake finds BattleMain and
 * the page renderer, then hides the disabled overlay and the loading icon. Assigning MajinData
 * fills the labels, page material, icons, diagram and attack-range cells. Tapping summon plays the
 * page effect and runs SummonDirection, which fades to white, asks BattleMain to summon the majin,
 * fades back in and removes the effect. StartCapture and EndCapture swap the page for a loading
 * icon around a capture.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class BattleUISummonListItem : UIBase 
{
	public UIButton			m_btnSummon;
	public UIButton			m_btnSyousai;

	public UILabel			m_labName;
	public UILabel			m_labMaxHP;
	public UILabel			m_labCurHP;
	public UILabel			m_labLv;
	public UILabel			m_labType;
	public UILabel			m_labPower;
	public UILabel			m_labAimText;
	public UILabel			m_labSpeed;
	public UILabel			m_labMove;
	public UILabel			m_labCounter;
	public UILabel			m_labNo;

	public UILabel			m_labChargeLimit;

	public GameObject		m_objArrow;
	public GameObject		m_objSummoned;
	protected BattleController			m_playerController;
	protected BattleMain				m_battleMain;
	
	public GameObject		m_iconMajin;
	Material				m_iconMajinMaterial;

	public	ESEKind			m_successSelectSE;
	public	ESEKind			m_errSelectSE;

	public static readonly string sc_strSpeedUnit = "ps";

	void Awake()
	{
		m_battleMain	= FindObjectOfType(typeof(BattleMain)) as BattleMain;

		// Only direct children are searched; a child named tex_disable replaces any m_texDisable
		// set in the inspector, and the overlay starts hidden.
		foreach(Transform t in transform)
		{
			if( t.name == "tex_disable")
			{
				m_texDisable = t.gameObject;
			}
		}
		
		if( m_texDisable != null )
		{
			m_texDisable.SetActive( false );
		}

		//テクスチャ更新
		m_peraRenderer = m_iconMajin.GetComponentInChildren<SkinnedMeshRenderer>();

		// The loading icon starts hidden, and SetLoading shows it again when needed.
		Transform t_obj = GetScript<Transform>("icon_NetConnecting");
		if ( t_obj!=null ) t_obj.gameObject.SetActive(false);
	}

	public GameObject m_texDisable;

	public Texture2D[]	m_texMajinIconListItem;

	public GameObject		m_sprCostOver;

	public UISprite			m_sprType;
	public UISprite			m_sprElements;
	public UISprite			m_sprRarity;

	public GameObject[]		m_objEthers;

	public GameObject[]		m_objGraphs;
	public GameObject[]		m_objRages;
	
	public UILabel			m_labSkill;
	public UILabel			m_labRangeLimit;

	public BattleUISummonDiagram	m_diagram;

	protected BattleUIBookMajin	m_bookMajin;
	public BattleUIBookMajin BookMajin
	{
		get{ return m_bookMajin; }
		set{ m_bookMajin = value; }
	}
	
	protected int					m_bookTextureID;
	public int BookTextureID
	{
		get{ return m_bookTextureID; }
		set{ m_bookTextureID = value; }
	}

	public Animation				m_peraAnim;
	
	public GameObject		m_fxPeraPref;
	GameObject				m_fxPera = null;
	
	protected Battle.MajinData			m_majinData;
	public Battle.MajinData MajinData
	{
		get{ return m_majinData; }
		// All refresh work happens in this setter. BookMajin and BookTextureID must already be
		// set, because the page material reads m_bookMajin.m_majinTexture[m_bookTextureID]. Awake
		// must also have found m_peraRenderer.
		set{ 
			m_majinData = value;
			Majin		m_majin	= m_majinData.BaseData;
			
			m_labName.text = m_majin.Name;
			m_labMaxHP.text = m_majin.MaxHP.ToString();
			m_labCurHP.text = m_majinData.CurHP.ToString();
			m_labLv.text = m_majin.Lv.ToString();
			// The charge limit is shown with a suffix appended, so 3 becomes "3戦局".
			m_labChargeLimit.text = m_majin.ChargeLimit.ToString()+"戦局";
			m_labType.text = GameDefine.cMajinRaceName[(int)m_majin.Race];
			// Without TempDemonData these four labels keep whatever text the previous majin left
			// in them.
			if( m_majin.TempDemonData != null ) {
				m_labCounter.text	= m_majin.TempDemonData.Counter.ToString();
				m_labMove.text		= m_majin.TempDemonData.MoveRange.ToString();
				m_labPower.text		= m_majin.TempDemonData.Aim.ToString();
				m_labAimText.text	= m_majin.TempDemonData.AimText;
			}

			//魔人ページのマテリアルを変更
			m_iconMajinMaterial = new Material(Shader.Find("Custom/BookMajinShader"));
			// Each assignment builds a new material from the custom shader and puts this page's
			// texture on it.
			m_iconMajinMaterial.mainTexture = m_bookMajin.m_majinTexture[m_bookTextureID];
			m_peraRenderer.material = m_iconMajinMaterial;
			
			m_sprType.spriteName = Battle.GetMajinIconName( m_majin.Type, Battle.ESummonerType.ePlayer );
			m_sprElements.spriteName = Battle.GetElementsIconName( m_majin.Elements );
			m_sprRarity.spriteName = Battle.GetRarityIconName( (GameDefine.ERarity)m_majin.Rarity );
			// As in the detail panel, only the ether object at index Cost - 1 is lit.
			for(int i = 0; i < m_objEthers.Length; ++i)
			{
				if( i != (m_majin.Cost - 1) )
				{
					m_objEthers[i].SetActive(false);
				}
				else
				{
					m_objEthers[i].SetActive(true);
				}
			}

			SetEnableSommonBtn();

			if( m_majin.TempDemonData != null ) {
				m_diagram.SetParam(m_majin.TempDemonData.DiagramParam);
			}

			// Playing the animation, setting it to time 0, sampling and stopping puts the page in
			// the animation's first-frame pose without leaving it running.
			m_peraAnim.Play( "majin_pera_02" );
			m_peraAnim["majin_pera_02"].time	= 0.0f;
			m_peraAnim.Sample();
			m_peraAnim.Stop( "majin_pera_02" );

			m_objArrow.SetActive( false );
			m_objSummoned.SetActive( m_majinData.Summoned );

			// At 0 HP or below the disabled overlay is shown, and the summoned mark is hidden even
			// when Summoned is set.
			if( m_majinData.CurHP <= 0 ){
				m_texDisable.SetActive( true );
				m_objSummoned.SetActive( false );
			}
			else{
				m_texDisable.SetActive( false );
			}
			CreateAttackRangeData();
		} 
	}

	protected BattleUISummon m_uiSummon;
	public BattleUISummon UISummon
	{
		set{ m_uiSummon = value; }
	}


	public void OnClickSommonBtn()
	{
		if( m_battleMain == null )
		{
			return;
		}
		
		// A missing or already summoned majin only plays the error sound and starts nothing.
		if( m_majinData == null || m_majinData.Summoned )
		{
			Sound_Manager.SE.PlaySE(m_errSelectSE,false,0.0f);
			return;
		}

		Sound_Manager.SE.PlaySE(m_successSelectSE,false,0.0f);

		m_uiSummon.DuringSummon = true;
		m_peraAnim.Play();
		m_fxPera = Instantiate( m_fxPeraPref ) as GameObject;
		m_fxPera.transform.parent = this.gameObject.transform;
		m_fxPera.transform.localPosition = Vector3.zero;
		m_fxPera.transform.localScale = Vector3.one;

		// Every renderer in the effect is moved to the BG layer.
		foreach(Renderer renderer in m_fxPera.GetComponentsInChildren<Renderer>()){
			renderer.gameObject.layer = LayerMask.NameToLayer("BG");

		}
		// Camera input stays off until the end of SummonDirection, which is about 3.3 seconds plus
		// any wait on the fade.
		UITouchControl.DisableCameraInput();
		StartCoroutine(SummonDirection());
		TutorialController.UpdatePoint("BATTLE_SUMMON_TAP");
		

	}

	IEnumerator SummonDirection(){
		// The timeline is 2 s of page effect, then a 0.6 s fade out to white with a 0.5 s wait and
		// whatever IsFade yields. The summon happens after that, followed by 0.8 s before a 1.0 s
		// fade in.
		yield return new WaitForSeconds(2.0f);
		
		MonoSingleton<FadeManager>.instance.FadeOutTpye(0.6f,Color.white,EFadeType.eFADE_NONE);
		yield return new WaitForSeconds(0.5f);
		yield return MonoSingleton<FadeManager>.instance.IsFade();
		
		m_battleMain.SetSelectMajinToSummoned( m_majinData );
		// Refreshing here picks up whatever summoned state BattleMain has just set.
		SetEnableSommonBtn();

		yield return new WaitForSeconds(0.8f);
		MonoSingleton<FadeManager>.instance.FadeInTpye(1.0f,Color.white,EFadeType.eFADE_NONE);
		UITouchControl.EnableCameraInput();
		Destroy( m_fxPera );
		m_fxPera = null;
		m_battleMain.SetDeactiveListItem();
	}

	public void SetEnableSommonBtn() 
	{
		// The three states match the detail panel's, except that a summoned majin also hides the
		// page icon.
		if( m_majinData == null )
		{
			m_btnSummon.isEnabled = false;
			return;
		}
		if( m_majinData.Summoned )
		{
			m_btnSummon.gameObject.SetActive(false);
			m_iconMajin.gameObject.SetActive(false);
			m_sprCostOver.SetActive(false);
		}
		else
		if( m_playerController != null && m_majinData.BaseData.Cost > m_playerController.m_myCost)
		{
			m_btnSummon.gameObject.SetActive(false);
			m_iconMajin.gameObject.SetActive(true);
			m_sprCostOver.SetActive(true);
		}
		else
		{
			m_btnSummon.gameObject.SetActive(true);
			m_iconMajin.gameObject.SetActive(true);
			m_sprCostOver.SetActive(false);
		}
	}
	

	public void SetPlayerController( BattleController ctrl )
	{
		m_playerController	= ctrl;
	}

	public void OnTapDetail()
	{
        m_uiSummon.DispDetail(m_majinData);
	}

	/// <summary>
	/// The arrow is hidden first. It is turned back on only for an unsummoned majin that matches
	/// GameStateManager.BattleSetUp: setup 0 marks majin A from round 1 and B from round 2, setup 1
	/// marks C, setups 2 and 3 mark D, and setup 4 marks E. Any other setup value leaves it hidden.
	/// </summary>
	protected void DispArrow( EMajinID id, bool summoned )
	{
		m_objArrow.SetActive( false );
		if( summoned ){
			return;
		}
		switch( GameStateManager.BattleSetUp ){
		case 0:
			if( id == EMajinID.eMajin_A ){
				m_objArrow.SetActive( m_battleMain.Round >= 1 );
			}
			else
				if( id == EMajinID.eMajin_B ){
				m_objArrow.SetActive( m_battleMain.Round >= 2 );
			}
			break;
		case 1:
			
			
			if( id == EMajinID.eMajin_C ){
				m_objArrow.SetActive( true );
			}
			break;
		case 2:
			if( id == EMajinID.eMajin_D ){
				m_objArrow.SetActive( true );
			}
			break;
		case 3:
			if( id == EMajinID.eMajin_D ){
				m_objArrow.SetActive( true );
			}
			break;
		case 4:
			if( id == EMajinID.eMajin_E ){
				m_objArrow.SetActive( true );
			}
			break;
		}
	}

	public GameObject				m_prfAttackRangeObj;
	public GameObject				m_parentTable;
	public float					m_addPos		= 24.0f;
	public Vector3					m_defaultPos	= new Vector3(12,12,0);
	public void CreateAttackRangeData()
	{
		// This returns before clearing, so the previous majin's cells stay in place when there is
		// no TempDemonData.
		if( m_majinData.BaseData.TempDemonData == null )
		{
			return;
		}

		if( m_parentTable.transform.childCount > 0 ){
			m_parentTable.DestroyAllChild( false );
		}
		// One cell is made per node on a grid of m_addPos units, with rows going down; column 2,
		// row 1 lands at (48, -24, 0) with the default spacing of 24.
		foreach( SNodePos node in m_majinData.BaseData.TempDemonData.AttackRange )
		{
			GameObject obj      = Instantiate( m_prfAttackRangeObj ) as GameObject;

			obj.SetActive(true);
			obj.transform.parent = m_parentTable.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition	= new Vector3( node.column*m_addPos, -node.row*m_addPos, 0.0f );

		}
	}

	public void SetIndex( int index )
	{
		m_labNo.text = index.ToString();
	}

	/// <summary>
	/// ローディング表示の切り替え
	/// </summary>
	public void SetLoading( bool flag )
	{
		Transform t_obj = GetScript<Transform>("icon_NetConnecting");

		if ( t_obj != null ) {
			t_obj.gameObject.SetActive(flag);
		}
	}

	SkinnedMeshRenderer m_peraRenderer;
	/// <summary>
	/// StartCapture and EndCapture work as a pair: this hides the page renderer and shows the
	/// loading icon until EndCapture reverses both.
	/// </summary>
	public void StartCapture(){

		//ローディング開始
		SetLoading(true);
		if ( m_peraRenderer != null ){
			m_peraRenderer.gameObject.SetActive(false);
		}
	}

	public void EndCapture(){

		//ローディング終了
		SetLoading(false);
		if (m_peraRenderer != null) {
			m_peraRenderer.gameObject.SetActive(true);
		}
	}	
}
