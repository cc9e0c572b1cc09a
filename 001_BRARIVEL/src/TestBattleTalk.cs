/*
 * Test driver for BattleTalkCtrl: Start loads the test script, and the button fetches the talk for
 * the inspector's turn and state. Each frame, the last fetched talk's name, text and enemy flag
 * are drawn as labels 25 pixels apart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestBattleTalk : MonoBehaviour
{
	public int m_dbgTurn = 0;
	public BattleTalkCtrl.EBattleState m_dbgState;

	private BattleTalkParam param;

	// Use this for initialization
	void Start ()
	{
		BattleTalkCtrl.Instance.Init("test_script");
	}

	void OnGUI () 
	{
		if (GUI.Button( new Rect( 10, 400, 100, 25 ) , "次の会話" ) )
		{
			param = BattleTalkCtrl.Instance.GetTalk( m_dbgTurn, m_dbgState );
		}

		if( param != null )
		{
			int line = 25;

			GUI.Label( new Rect( 10, line, 120, 25 ), "Name:" + param.m_name );
		    line += 25;

		    GUI.Label( new Rect( 10, line, 120, 25 ), "Talk:" + param.m_talk );
		    line += 25;

		    GUI.Label( new Rect( 10, line, 120, 25 ), "IsEnemy:" + param.m_isEnemy );
		}
	}
}
