/*
 * Top menu for multiplayer: the first instance registers itself in SharedInstance, and any later
 * one destroys its own game object. On Start it clears the co-op, PvP and cancel flags, drops any
 * live Photon connection, wires the back, co-op and PvP buttons, and shows a Live2D model with a
 * localized greeting. The Live2D characters it creates are removed again in OnDestroy.
 */
using UnityEngine;

public class Screen_MultiplayTop : UIBase
{
	/// <summary>
	/// Consumed by Init: when true, the greeting voice plays once and the flag is cleared.
	/// </summary>
	public static bool IsNeedVoice;

	public static Screen_MultiplayTop SharedInstance = null;

    void Awake()
    {
        if (SharedInstance != null)
        {
            Destroy(gameObject);
            return;
        }
        SharedInstance = this;
    }

	protected override void OnDestroy()
	{
		Live2DCharaManager.Remove();

		base.OnDestroy();
	}

	void Start()
	{
		Init();
	}

	private void Init()
	{
        BRARIVEL.Net.NetworkManager.IsMultiplayCancel = false;
        GameStateManager.IsCoopPlay = false;
        GameStateManager.IsPvP = false;

		// Disconnects any session still open, so the co-op or PvP flow picked next starts from a
		// disconnected state.
		if (PhotonNetwork.connected == true)
		{
			PhotonNetwork.Disconnect();
		}

		EventDelegate.Add(GetScript<UIButton>("btn_retreat").onClick, DidTapBack);
		EventDelegate.Add(GetScript<UIButton>("Btn_planning").onClick, DidTapCoop);
		EventDelegate.Add(GetScript<UIButton>("Btn_pvp").onClick, DidTapPvP);

		// ビューを生成する
		Live2DCharaManager.Create(true);
		Live2DCharaManager.LoadModel("live2d_Model_0001");

		TalkWindowManager.Create(gameObject);

		// メッセージを表示する
		string sendName = Localization.Get("CAST_NAME_00000001");
		string message = Localization.Get("TSUSHIN_TOP_00");
		TalkWindowManager.UpdateMessage(sendName, message, Adv2.ETextWindowType.eTalk);
		
		if (IsNeedVoice == true)
		{
			Sound_Manager.VO.Stop();
			Sound_Manager.VO.Play("vo_0001_201", false, 0f);
			IsNeedVoice = false;
		}

        TutorialController.UpdatePoint("MULTIPLAY_TOP");
	}

	void DidTapCoop()
	{
		Scene_Multiplay.UpdateScreen_MultiplayCoop();
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
	}

	void DidTapPvP()
	{
		Scene_Multiplay.UpdateScreen_MultiplayPvP();
		Sound_Manager.SE.PlaySE(ESEKind.eENTER, false, 0f);
	}

	void DidTapBack()
	{
		Sound_Manager.VO.Stop();
		Sound_Manager.VO.Play("vo_0001_006", false, 0f);
		Scenes.Change(ESceneID.eHOME);
		Sound_Manager.SE.PlaySE(ESEKind.eCANCEL, false, 0f);
	}
}
