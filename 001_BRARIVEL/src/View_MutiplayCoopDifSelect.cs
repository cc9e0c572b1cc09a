/*
 * Difficulty selection shown for both planning and joining a co-op mission. Init unlocks each
 * button whose DifTable entry is within the player's rank and stores the join type; a difficulty
 * tap then opens room creation when planning, or connects to the lobby and opens the join list
 * when joining.
 */
using UnityEngine;



public class View_MutiplayCoopDifSelect : UIBase
{
	public GameObject[]	SelectDifBtn;

	
	private GameDefine.ECoopMissionJoinType m_SelectJoinType;




	// -------------------------------------------------------
	// 初期化
	public void Init( GameDefine.ECoopMissionJoinType SelectJoinType )
	{
		for( int i = 0; i < SelectDifBtn.Length; i++ )
		{
			UIButton uibtn   = SelectDifBtn[i].GetComponent<UIButton>();

			// Button i unlocks when DifTable[i] is at most the user's rank, and locked buttons get
			// no handlers. Each unlocked one also gets a View_MutiplayCoopDifSelect_Btn that
			// records difficulty i+1.
			if( GameDefine.DifTable[ i ] <= BRARIVELApp.UserData.Rank )
			{
				SelectDifBtn[ i ].AddComponent<View_MutiplayCoopDifSelect_Btn>();
				SelectDifBtn[ i ].GetComponent<View_MutiplayCoopDifSelect_Btn>().init( i );
				EventDelegate.Add( uibtn.onClick, DidTapDifBtn );
			}
			else
			{
				uibtn.isEnabled = false;
			}
		}

		// 閉じるボタン
		EventDelegate.Add( GetScript<UIButton>("Btn_close").onClick, DidTapBackBtn );

		GameStateManager.JoinType = SelectJoinType;
	}

	
	// 難易度ボタンの機能なのです
	private	void DidTapDifBtn()
	{
		var cnvS = Screen_MultiplayCoop.SharedInstance;
		if( cnvS == null )
		{
			return;
		}

		Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0.0f );
		switch( GameStateManager.JoinType )
		{
		// ルーム作成処理
		case GameDefine.ECoopMissionJoinType.ePlanning:
			cnvS.UpdateView_MultiplayCoopCreateRoom();
			break;

		// ルーム参加処理
		case GameDefine.ECoopMissionJoinType.ejoining:
			// コネクト1
			cnvS.CreateIndicator( Localization.Get( "ROOM_ANNOUNCE_LOBBY" ) );
			cnvS.ConnectLobby( (success)=>{

					if( success ){
						cnvS.UpdateView_MultiplayCoopJoinRoom();
					}

				} );
			break;
		}
	}

	// もどるボタン押した時の処理
	private void DidTapBackBtn()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eCANCEL, false, 0.0f );
		
		Screen_MultiplayCoop.SharedInstance.UpdateView_MultiplayCoopTop();
	}
}
