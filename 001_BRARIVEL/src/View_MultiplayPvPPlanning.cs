/*
 * Shows the room-planning choice, where the first plan button is disabled and the second creates a
 * public PvP room through Screen_MultiplayPvP.
 */
using UnityEngine;

/// <summary>
/// 模擬戦立案所からの部屋立案画面。
/// </summary>
public class View_MultiplayPvPPlanning : UIBase 
{
	public void Init()
	{
		UIButton btnPlan01 = this.GetScript<UIButton>("btn_planning_01");
		btnPlan01.isEnabled = false;

		UIButton btnPlan02 = this.GetScript<UIButton>("btn_planning_02");
		EventDelegate.Add(btnPlan02.onClick, this.DidTapPublicPlan);
	}

	private void DidTapPublicPlan()
	{
		Screen_MultiplayPvP.SharedInstance.UpdateView_CreatePvPRoom();
	}
}
