/*
 * Top page of co-op multiplayer with two buttons, create a room or join one. Both open the
 * difficulty select with the matching join type; creating also plays the CoopCreate tutorial and
 * joining the FirstCoopJoin one.
 */
using UnityEngine;
using BRARIVEL;


// トップページ
public class View_MultiplayCoopTop : UIBase
{
	public void Init()
	{
		EventDelegate.Add(GetScript<UIButton>("Btn_planning").onClick, DidTapCreateRoom);
		EventDelegate.Add(GetScript<UIButton>("Btn_join").onClick, DidTapJoinRoom);
	}

	// ルーム作成を押した
	private void DidTapCreateRoom()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0.0f );

		Screen_MultiplayCoop.SharedInstance.UpdateView_MutiplayCoopDifSelect( GameDefine.ECoopMissionJoinType.ePlanning );
		
		TutorialController.TutorialPlay(TutorialDefine.CoopCreate , null, null);
		
	}

	// ルーム参加を押した
	private void DidTapJoinRoom()
	{
		Sound_Manager.SE.PlaySE( ESEKind.eTAP, false, 0.0f );
		
		Screen_MultiplayCoop.SharedInstance.UpdateView_MutiplayCoopDifSelect( GameDefine.ECoopMissionJoinType.ejoining );
		
		TutorialController.TutorialPlay(TutorialDefine.FirstCoopJoin, null, null);
	}

}
