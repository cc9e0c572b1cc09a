/*
 * Records the difficulty of one unlocked difficulty button in GameStateManager when tapped and
 * advances the tutorial.
 */
using UnityEngine;



public class View_MutiplayCoopDifSelect_Btn : UIBase
{
	// 難易度設定
	private GameDefine.ECoopMissionDif	m_Difficulty;




	// 初期化
	public void init( int Difficulty )
	{
		// Index 0 maps to button Btn_01 and difficulty value 1.
		string name = "Btn_0" + (Difficulty+1);
		EventDelegate.Add( GetScript<UIButton>( name ).onClick, DidTapDifBtn );
		m_Difficulty = (GameDefine.ECoopMissionDif)(Difficulty+1);
	}

	// ボタンの機能
	private void DidTapDifBtn()
	{
		// 難易度ボタンを押した時に保存する
		GameStateManager.CoopDifficulty = m_Difficulty;
		
		// チュートリアル
		TutorialController.UpdatePoint( "COOP_CREATE_ROOM_TAP_DIFFICULTY" );
	}

}
