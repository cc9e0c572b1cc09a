/*
 * Debug screen with a battle number field and a deck field. The start button converts the typed
 * battle number through Util.GetIntToString with 0 as fallback, stores it in
 * GameStateManager.BattleSetUp, and switches to the battle scene.
 */
using UnityEngine;

public class TestBattleSetUp : MonoBehaviour
{
	string m_battleSetUpNo	= "0";
	string m_deckNo 		= "0";
	
	void OnGUI () 
	{
		int line = 25;
		
		GUI.Label( new Rect( 10, line, 120, 25 ), "バトルNO:" );
		m_battleSetUpNo = GUI.TextField( new Rect( 130, line, 200, 25 ), m_battleSetUpNo );
		line += 25;

		GUI.Label( new Rect( 10, line, 120, 25 ), "デッキ(未実装):" );
		m_deckNo = GUI.TextField( new Rect( 130, line, 200, 25 ), m_deckNo );

		if (GUI.Button( new Rect( 10, 400, 100, 25 ) , "バトル開始" ) )
		{
			GameStateManager.BattleSetUp = Util.GetIntToString( m_battleSetUpNo, 0 );
			Scenes.Change( ESceneID.eBATTLE, null, false );
		}
	}
}
