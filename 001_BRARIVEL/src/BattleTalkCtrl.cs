/*
 * Feeds battle dialogue from a script loaded in Init, with one comma-separated command per line
 * and a cursor that GetTalk advances. A line for which AnalysisCommand returns true is consumed.
 * The first false stops the read, and that line is tried again on the next call, which is how
 * wait_turn holds the dialogue until its turn arrives. Talk lines are returned only while the
 * script's current section matches the state the caller asks for.
 */
using Adv2;
using UnityEngine;

public class BattleTalkCtrl : MonoBehaviour
{
	public enum EBattleState
	{
		eWin = 0,
		eLose,
		eCombat,
	}

	EBattleState m_state = EBattleState.eCombat;

	//インスタンス
	private static BattleTalkCtrl m_instance;
	public static BattleTalkCtrl Instance
	{
		get
		{
			return m_instance;
		}
	}

	// シーンデータ
	private string[] m_scriptTextList = null;

	int m_nextLine = 0;

	#region -- Base Function --
	/// <summary>
	/// インスタンス作成
	/// </summary>
	void Awake()
	{
		// The first instance becomes Instance; later ones stay alive but are not registered.
		if( ! m_instance) {
			m_instance = this;
		}
	}
	#endregion

	// 初期化
	public void Init( string scriptName )
	{
		TextAsset tex = Resources.Load( "Battle/Scripts/" + scriptName ) as TextAsset;
		m_scriptTextList = AdvEvent.InitScriptData( tex );
		m_nextLine = 0;
	}

	// 会話を取得
	public BattleTalkParam GetTalk( int nowTurn, EBattleState state = EBattleState.eCombat )
	{
		if( m_scriptTextList == null )
			return null;

		BattleTalkParam paramRet = null;
		// Returns the first talk found, or null when the script ends or a line blocks.
		while( m_scriptTextList.Length > m_nextLine )
		{
			if( AnalysisCommand( m_scriptTextList[m_nextLine], nowTurn, state, out paramRet ) )
			{
				m_nextLine += 1;
			}
			else
			{
				break;
			}

			if( paramRet != null )
			{
				break;
			}
		}

		return paramRet;
	}

	// スクリプト解析
	bool AnalysisCommand( string scr, int nowTurn, EBattleState state, out BattleTalkParam param )
	{
		string[] scArray = scr.Split( new char [] { ',' } );

		string comand = scArray [0];
		bool ret = false;
		param = null;
		// An unknown command returns false, so reading stops at it.
		switch( comand )
		{
		// talk,Charactor,0
		case "talk":
			{
				if( m_state == state )
				{
					param = new BattleTalkParam();
					param.m_name = scArray[1];
					param.m_talk = scArray[2];
					// The fourth field, converted by Util.GetIntToString, marks the speaker as an
					// enemy when it equals 1.
					param.m_isEnemy = Util.GetIntToString( scArray[3] ) == 1;
				}
				ret = true;
			}
			break;

			// wait_turn,0
		case "wait_turn":
			{
				if( m_state == state )
				{
					int turn = Util.GetIntToString( scArray[1] );

					ret = (turn == nowTurn) ? true : false;
				}
				else
				{
					ret = true;
				}
			}
			break;

		// win and lose switch the section that the following talk lines belong to. During combat
		// they return false, so reading halts at the marker. When called with eWin, the win marker
		// is consumed and its talk lines follow, then the lose marker switches the section away,
		// so the lose lines are skipped.
		case "win":
			{
				if( state != EBattleState.eCombat )
					ret = true;
				m_state = EBattleState.eWin;
			}
			break;

		case "lose":
			{
				if( state != EBattleState.eCombat )
					ret = true;
				m_state = EBattleState.eLose;
			}
			break;
		}
		return ret;
	}
}

public class BattleTalkParam
{
	public string m_name;
	public string m_talk;
	public bool m_isEnemy;
}
