/*
 * A per-player data object that survives scene loads and registers with the PhotonDataBase
 * singleton, becoming a child of it. If the singleton is missing at Start, Update retries each
 * frame until registration succeeds. It also holds a ready-step value and a battle result, plus a
 * table of next steps.
 */
using UnityEngine;

public class PhotonUserData : Photon.MonoBehaviour {
	public enum eReadyStep {
		eInit,					//初期状態 0
		eTurnStart,		//ターン開始時オールクリア 1
		eSummonStart,		//召喚作戦ステップ 2
		eSonarStart,			//ソナー作戦ステップ 3
		eSummonEnd,		//召喚終了後ステップ 4
		eSummonSkillEnd,		//召喚スキル終了後ステップ 5
		eMoveStart,			//移動開始時ステップ 6
		e1stMoveEnd,		//移動終了時ステップ（移動コスト1回） 7
		e2ndMoveEnd,		//移動終了時ステップ（移動コスト1回以上） 8
		eBattleFinish,		//バトル終了ステップ 9
		eFinish,				//次のターン開始時 10
		/// <summary>
		/// eResultReady is an alias with the same value as eFinish, 10.
		/// </summary>
		eResultReady = eFinish,
	};
	/// <summary>
	/// There is one entry for each step value from 0 to 10. For example, entry 6 (eMoveStart) and
	/// entries 7 and 8 lead back to eTurnStart, while entries 9 and 10 both lead to eFinish.
	/// </summary>
	public static eReadyStep[] sc_nextReadyStep =
	{
		eReadyStep.eTurnStart,
		eReadyStep.eSummonStart,
		eReadyStep.eSonarStart,
		eReadyStep.eSummonEnd,
		eReadyStep.eSummonSkillEnd,
		eReadyStep.eMoveStart,
		eReadyStep.eTurnStart,
		eReadyStep.eTurnStart,
		eReadyStep.eTurnStart,
		eReadyStep.eFinish,
		eReadyStep.eFinish
	};

	/// <summary>
	/// This is the same int that the Ready property wraps.
	/// </summary>
	public int m_isReady = 0;
	private bool m_notRegisted = false;
	private CoopPlayManager.eBattleResult m_battleResult = CoopPlayManager.eBattleResult.NONE;

	public void Awake()
	{
		Object.DontDestroyOnLoad(base.gameObject);
	}

	public void Start()
	{
		if( null == PhotonDataBase.GetInst() )
		{
			m_notRegisted = true;
			return;
		}
		PhotonDataBase manager = PhotonDataBase.GetInst();			
		this.transform.parent = manager.transform;
		manager.AddPhotonUserData( this );
	}

	public void Update()
	{
		if( m_notRegisted )
		{
			if( null == PhotonDataBase.GetInst() )
			{
				// The flag stays set, so registration is tried again next frame.
				m_notRegisted = true;
				return;
			}
			PhotonDataBase manager = PhotonDataBase.GetInst();			
			this.transform.parent = manager.transform;
			manager.AddPhotonUserData( this );
			m_notRegisted = false;
		}
	}

	public int Ready
	{
		get{ return m_isReady; }
		set{ m_isReady = value; }
	}

	public CoopPlayManager.eBattleResult BattleResult
	{
		get{ return m_battleResult; }
		set{ m_battleResult = value; }
	}

}
