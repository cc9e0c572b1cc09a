/*
 * PvP top view: Init wires the join and create buttons and plays the first-PvP tutorial. Join
 * switches the PvP screen to the room search view at once. Create first syncs AP and stops on
 * error; otherwise it opens a player info panel filled from the local user, whose decide action
 * switches the screen to the room creation view.
 */
using UnityEngine;

public class View_MultiplayPvPTop : UIBase
{
	/// <summary>プロフィールラベル</summary>
	public UILabel[] m_profileLabelList;

	/// <summary>
	/// プレイヤープロフィール
	/// </summary>
	public enum ePlayerProfile
	{
		eName = 0,
		eRank,
		eDeckName,
		eDeckType,
		eDeckCost,
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// 部屋に入室する
		EventDelegate.Add(GetScript<UIButton>("Btn_join").onClick, DidTapJoinRoom);
		// 部屋を作成する
		EventDelegate.Add(GetScript<UIButton>("Btn_planning").onClick, DidTapCreateRoom);

		TutorialController.TutorialPlay(BRARIVEL.TutorialDefine.FirstPvP);
	}

	/// <summary>
	/// 部屋作成
	/// </summary>
	void DidTapCreateRoom()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
		// APを最新の状態にする
		APManager.SyncTime(error =>
		{
			// エラーが発生していた場合は処理を終了する
			if (error)
			{
				return;
			}
			// Reached only after a successful sync; the panel's decide action is DidTapDecideDeck.
			var obj = gameObject.GetComponent<UIBase>().InstantiatePrefab(gameObject, "View_MultiplayCoopPlayerInfo");
			var script = obj.GetComponent<View_MultiplayCoopPlayerInfo>();
			var managerPlayerId = GameStateManager.UserData.m_userId;
			var managerName = BRARIVEL.Net.NetworkManager.ResponseCache.USER.NAME;
			int managerRank = BRARIVEL.Net.NetworkManager.ResponseCache.USER.STATUS.RANK;
			script.Init(0, managerPlayerId, managerName, managerRank, BRARIVELApp.UserData.CoopMilitaryExploits, null, true);
			script.SetAction(DidTapDecideDeck);
		});
	}

	/// <summary>
	/// ランダム部屋入室
	/// </summary>
	void DidTapJoinRoom()
	{
		Sound_Manager.SE.PlaySE(ESEKind.eTAP, false, 0f);
		
		//下のビューを切り替え
		Screen_MultiplayPvP.SharedInstance.UpdateView_MultiplayPvPSearchRoom();
	}

	/// <summary>
	/// バランスデッキを使用する
	/// </summary>
	void DidTapDecideDeck()
	{
		//下のビューを切り替え
		Screen_MultiplayPvP.SharedInstance.UpdateView_CreatePvPRoom();
	}
}
