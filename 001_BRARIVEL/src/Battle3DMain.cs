/*
 * Runs 3D battle staging for a majin or a demon. Start finds or creates a BattleResourceCtrl.
 * While it loads, Update does nothing. Once it has loaded, the idle state consumes a request
 * flagged on GameStateManager.StagingParam, clears the flag, calls Play and switches to the
 * playing state. It returns to idle once the camera moani and the parts controller both report
 * they are done. Play loads the moani for the staging's motion and prepares parts only if that
 * load succeeds. Its onReady callback then starts the camera and moani and toggles the summon
 * effect. The other public methods build holography or capture models on fixed layers and stop or
 * reset playback.
 */
using UnityEngine;

/// <summary>
/// バトル演出のメイン
/// </summary>
public class Battle3DMain : MonoBehaviour
{
	/// <summary>
	/// The layer handed to the parts controller for capture models.
	/// </summary>
	private static string cBookCaptureLayer = "GRID";	// キャプチャに載るレイヤー。
	
	// 演出時のモーションリスト。EStagingTypeと同期していること。
	protected EMajinMotionType[] cMotionForStaging = { 
		EMajinMotionType.eSummon,
		EMajinMotionType.eAttack,
	};

	// 演出タイプ
	public enum EStagingType : int
	{
		eSummon,        // 登場演出
		eAttack,        // 攻撃演出
	}
	
	// 状態
	protected enum EUpdateState : int
	{
		eIdle = 0,
		ePlaying,
	}
	
	public BattleMajinCtrl	m_partsCtrl;
	public BattleCameraController	m_cameraCtrl;
	
	public GameObject		m_fxSummon3D;
	
	// 魔神リソース管理
	public BattleResourceCtrl ResourceCtrl
	{
		get{ return m_resourceCtrl; }
	}
	public GameObject		m_prfResourceCtrl;
	protected BattleResourceCtrl		m_resourceCtrl;
	
	public bool m_isEnemy;
	public bool		m_isRenderTex;	// このモデルがRenderTextureを使うか
	
	public GameObject m_bg;
	
	protected EUpdateState		m_updateState;	// 更新情報
	
	// デバッグ
	public bool		m_dbgCreate;
	public EMajinID m_dbgMajin;
	public EStagingType m_dbgStaging;
	public float	m_dbgBrendTime;
	public GameDefine.EMajinPart	m_dbgAtkParts;
	
	public AudioClip[] m_seAttackList;
	public AudioClip[] m_seSummonList;
	
	private Majin m_majin;
	
	void Start()
	{
		m_updateState = EUpdateState.eIdle;
		m_fxSummon3D.SetActive( false );
		// An existing controller in the scene is reused. The prefab is only instantiated when none
		// is found.
		m_resourceCtrl = FindObjectOfType(typeof(BattleResourceCtrl)) as BattleResourceCtrl;
		if ( m_resourceCtrl == null )
		{
			// リソース管理部分が無いとき。
			GameObject prfRC = Instantiate( m_prfResourceCtrl ) as GameObject;
			m_resourceCtrl = prfRC.GetComponent<BattleResourceCtrl>();
		}
	}

	void Update()
	{
		// リソース読み込み完了まで処理しない
		if ( m_resourceCtrl != null )
		{
			if ( m_resourceCtrl.IsLoading )
			{
				// A debug request made during loading is dropped, not kept for later.
				m_dbgCreate = false;
				return;
			}
		}
		
		if( m_dbgCreate )
		{
			// Debug playback passes no demon data, so Play takes the majin branch.
			Play(m_majin, m_dbgStaging, m_isEnemy, m_dbgAtkParts, null);
			m_dbgCreate = false;
		}
		
		switch(m_updateState)
		{
		case EUpdateState.eIdle:
			if ( GameStateManager.StagingParam.request )
			{
				// Cleared before Play, so a request is used once even if Play returns early after
				// a failed moani load. In that case the next frame's IsPlaying check returns the
				// state to idle.
				GameStateManager.StagingParam.request = false;

				Majin majin = GameStateManager.StagingParam.majinData;
				EStagingType staging = GameStateManager.StagingParam.staging;
				bool enemy = GameStateManager.StagingParam.isEnemy;
				GameDefine.EMajinPart partsType = GameStateManager.StagingParam.atkParts;
				BRARIVEL.DemonData demon = GameStateManager.StagingParam.demonData;
				Play(majin, staging, enemy, partsType, demon);

				if ( GameStateManager.StagingParam.isChargeAttack )
				{
					BattleChargeAttackBg.SharedInstance.InitBG(enemy, m_cameraCtrl.MainCamera, m_isRenderTex);
					// The charge background replaces m_bg, and ResetChargeAttackBg turns m_bg back
					// on.
					m_bg.SetActive( false );
				}
				m_updateState = EUpdateState.ePlaying;
			}
		    break;
		case EUpdateState.ePlaying:
			if( !IsPlaying() )
			{
				// 再生終了したら待機に戻す。
				m_updateState = EUpdateState.eIdle;
			}
		    break;
		}
	}

	void OnDestroy()
	{
	}

	// 再生中か
	public bool IsPlaying()
	{
		// モアニ再生中か、パーツがロード中か、再生中か。モアニ終了だと再生終了とできないのでパーツがロード中の可能性もあるので。
		return (m_cameraCtrl.IsPlayMoani() || m_partsCtrl.IsPlaying() || m_partsCtrl.IsLoading);
	}

	// 引数の演出を再生する。パーツの準備後にモアニの再生を開始する。
	private void Play(Majin majin, EStagingType staging, bool isEnemy, GameDefine.EMajinPart atkParts, BRARIVEL.DemonData demon)
	{
		// 演出タイプに対応したモーションを取る。
		EMajinMotionType motion = cMotionForStaging[(int)staging];

		// パーツ準備後の処理
		System.Action onReady = () =>
		{
			// Runs only after the parts controller reports the parts are ready, so camera, moani
			// and parts start together.
			m_cameraCtrl.SetMainCamera( m_isRenderTex );
			m_cameraCtrl.PlayMoani( );
		
			switch( staging )
			{
			case EStagingType.eSummon:
				m_fxSummon3D.SetActive( true );
				break;
			case EStagingType.eAttack:
				m_fxSummon3D.SetActive( false );
				break;
			}
		};

		// Demon data takes precedence. When it is null, majin must be non-null because its BookId
		// and Type are read.
		if ( demon != null )
		{
			// モアニのロード
			bool loaded = m_cameraCtrl.LoadMoaniFile(demon, motion, isEnemy);
			// If the moani fails to load, no parts are played and onReady never runs.
			if ( !loaded ) return;
			// パーツのアニメ再生
			m_partsCtrl.PlayMajinParts(m_resourceCtrl, demon, motion, atkParts, "HITOBJ", false, onReady);
		}
		else
		{
			// モアニのロード
			bool res = m_cameraCtrl.LoadMoaniFile(majin.BookId, majin.Type, motion, isEnemy);
			if ( !res ) return;	// 動画がない魔神の場合、攻撃時、がここ通過。
			// パーツのアニメ再生
			m_partsCtrl.PlayMajinParts(m_resourceCtrl, majin, motion, atkParts, "HITOBJ", false, onReady);
		}
	}
	
	// アクティブの切り替え
	public void SetActive(bool active)
	{
		if ( !active )
		{
			// Stop clears effects, parts and the state before the object is hidden.
			Stop();
		}
		this.gameObject.SetActive(active);
	}
	
	// 再生停止と初期値化を行う
	public void Stop()
	{
		if ( m_partsCtrl != null )
		{
			m_partsCtrl.DeleteFx();
			m_partsCtrl.InitParts();
		}
		m_cameraCtrl.StopMoani();
		m_fxSummon3D.SetActive(false);
		// Returning to idle lets the next StagingParam request be accepted.
		m_updateState = EUpdateState.eIdle;
	}
	
	// ホログラムの魔神を作る
	public void CreateHolographyModel(Majin majin)
	{
		EMajinMotionType motion = EMajinMotionType.eWait;
		// Holography and capture models pass cNum as the attack part, no ready callback, and true
		// where Play passes false.
		GameDefine.EMajinPart atkParts = GameDefine.EMajinPart.cNum;
		
		// ホログラム用の魔神を作成
		m_partsCtrl.PlayMajinParts(m_resourceCtrl, majin, motion, atkParts, "HOLOGRAPHY", true, null);
	}
	
	public void CreateCaptureModel(Majin majin)
	{
		// Capture uses the eWait2 motion on cBookCaptureLayer, while holography uses eWait on
		// HOLOGRAPHY.
		EMajinMotionType motion = EMajinMotionType.eWait2;
		GameDefine.EMajinPart atkParts = GameDefine.EMajinPart.cNum;

		// 魔神図鑑用の魔神を作成
		m_partsCtrl.PlayMajinParts(m_resourceCtrl, majin, motion, atkParts, cBookCaptureLayer, true, null);
	}

	// ホログラム魔神を作る
	public void CreateHolographyModel( BRARIVEL.DemonData demon )
	{
		EMajinMotionType motion = EMajinMotionType.eWait;
		GameDefine.EMajinPart atkParts = GameDefine.EMajinPart.cNum;
		
		// ホログラム用の魔神を作成
		m_partsCtrl.PlayMajinParts(m_resourceCtrl, demon, motion, atkParts, "HOLOGRAPHY", true, null);
	}

	public void CreateCaptureModel( BRARIVEL.DemonData demon )
	{
		EMajinMotionType motion = EMajinMotionType.eWait2;
		GameDefine.EMajinPart atkParts = GameDefine.EMajinPart.cNum;

		// 魔神図鑑用の魔神を作成
		m_partsCtrl.PlayMajinParts(m_resourceCtrl, demon, motion, atkParts, cBookCaptureLayer, true, null);
	}
	
	public void ResetCapture()
	{
		// Halts every coroutine on the parts controller, including any model build still in
		// progress.
		m_partsCtrl.StopAllCoroutines();
	}
	
	public void ResetChargeAttackBg()
	{
		m_bg.SetActive( true );
		BattleChargeAttackBg.SharedInstance.Finish();
	}
}
