/*
 * Battle pause menu. Init must be called first, because it chooses the visible button set and
 * wires the buttons. OnPause freezes scaled time and opens the window when the battle is in an
 * allowed phase, and DidTapClose undoes both. When isTokumu is true, an extra OK button offers
 * retirement through a confirmation popup.
 */
using UnityEngine;
using BRARIVEL;

public class BattleUIPause : UIBase
{
	private bool m_bPause = false;
	
	public GameObject m_pauseWindow;

	public void Init(bool isTokumu)
	{
		if (isTokumu)
		{
			// 特訓場
			GetScript<Transform>("btn_set01").gameObject.SetActive(false);
			GetScript<Transform>("btn_set02").gameObject.SetActive(true);
	
			// EventDelegate.Set replaces existing handlers, so calling Init again does not stack
			// duplicate callbacks.
			EventDelegate.Set(GetScript<UIButton>("btn_set02/btn_cancel").onClick,DidTapClose);
			EventDelegate.Set(GetScript<UIButton>("btn_set02/btn_ok").onClick, DidTapOk);
		}
		else
		{
			// 通常
			GetScript<Transform>("btn_set01").gameObject.SetActive(true);
			GetScript<Transform>("btn_set02").gameObject.SetActive(false);
			
			EventDelegate.Set(GetScript<UIButton>("btn_set01/btn_cancel").onClick,DidTapClose);
		}
	}
	
	void DidTapOk()
	{
		PopupYN win = PopupManager.Create<PopupYN>("PopupYN");
		win.Init(Localization.Get("BATTLE_RETIRE_00"),()=>{
			// When the game-over coroutine completes, the pause is closed first, so timeScale is
			// back at 1 before the battle object is destroyed and the scene changes to home.
			StartCoroutine((BattleMain.GetInst()).OnGameOver(() => {
				
				DidTapClose();
				
				if (Battle_Scene.SharedInstance != null) {
					Destroy(Battle_Scene.SharedInstance.gameObject);
				}
				Scenes.Change(ESceneID.eHOME);
			}));
		});
		
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}
	
	void DidTapClose()
	{
		// シーケンスの再開
		UnityEngine.Time.timeScale = 1f;
		m_bPause = false;
		
		m_pauseWindow.SetActive(false);
		
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}
	
	public void OnPause() {
		
		// チュートリアル中とかは無効
		if(TutorialController.IsTapLimit == true)
			return;
		
		// Pausing is allowed only while m_mainStep lies from eSummon up to, but not including,
		// eResult, compared by the enum's integer order.
		if((int)BattleMain.GetInst().m_mainStep < (int)Battle.EMainStep.eSummon) {
			//体力とかが減ってる途中はポーズしない
			return;
		}	
		
		if((int)BattleMain.GetInst().m_mainStep >= (int)Battle.EMainStep.eResult) {
			//タイミング叫ぼうとしてたり、叫んでたらポーズしない
			
			return;
		}
		
		if(GameStateManager.IsPvP) {
			return;
		}
		
		// 中断できない状態
		if (m_bPause == true) {
			return;
		}
		
		// シーケンスを止める
		UnityEngine.Time.timeScale = 0f;
		m_bPause=true;
		
		m_pauseWindow.SetActive(true);
		Sound_Manager.SE.PlaySE(ESEKind.eENTER);
	}
	
	public bool IsPause()
	{
		return m_bPause;
	}
}
