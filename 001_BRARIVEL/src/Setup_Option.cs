/*
 * Runs the options dialog. Init loads the saved options from a file in the permanent directory,
 * sets the battle-animation toggle pair and three volume sliders, and builds three lists of six
 * editable chat messages. While the dialog is open, Update pushes the slider values to the sound
 * manager every frame, so volume changes are heard at once, and the end of an SE or VO drag plays
 * a sample sound. Tapping a message opens an input popup that rejects empty text or text
 * containing a banned word. Back writes the toggle, the volumes and every message back to the save
 * data, then closes.
 */
using UnityEngine;
using BradeRel.Unity;

/// @file Setup_Option.cs
/// @brief ゲーム設定クラス
///  
/// ゲーム設定クラス
/// 
/// @date 2015/5/16

public class Setup_Option : UIBase
{
    /// <summary>
    /// 設定処理の初期化を行います
    /// </summary>
	public void Init()
	{
		// Set replaces any handlers already on back's click list, while the two tabs use Add,
		// which appends to theirs.
		EventDelegate.Set(this.GetScript<UIButton>("btn_back").onClick, DidTapBack);
		EventDelegate.Add(this.GetScript<UIButton>("btn_01").onClick, DidTapTab);
		EventDelegate.Add(this.GetScript<UIButton>("btn_02").onClick, DidTapTab);
		// Only SE and VO get a drag-end sample. BGM changes are heard only through Update.
		this.GetScript<UISlider>("slider_SE").onDragFinished = OnDragEndSE;
		this.GetScript<UISlider>("slider_VO").onDragFinished = OnDragEndVO;
        // OPTION_FILE begins with a slash, so it is joined to the directory path as-is.
        m_data = new OptionSaveData(CSSystem.PermanentDirectoryPath + OPTION_FILE);
        // Both toggles share group 100, so they act as one choice. btn_01 stands for a true
        // BattleAnimeFlag and btn_02 for false.
        GetScript<UIToggle>("production_set/btn_01").group = GetScript<UIToggle>("production_set/btn_02").group = 100;
        GetScript<UIToggle>("production_set/btn_01").value = m_data.BattleAnimeFlag;
        GetScript<UIToggle>("production_set/btn_02").value = !m_data.BattleAnimeFlag;

        GetScript<UISlider>("slider_BGM").value = m_data.BGMVolume;
        GetScript<UISlider>("slider_SE").value = m_data.SEVolume;
        GetScript<UISlider>("slider_VO").value = m_data.VOVolume;

        // Each pass creates one row in each of the three grids, giving six per set. The set index
        // 0–2 and the row index i select the saved message. Each of obj0, obj1 and obj2 is
        // declared inside the loop body, so every click lambda captures its own row.
        for (int i = 0; i < 6; i++)
        {
            GameObject obj0 = InstantiatePrefab(GetScript<Transform>("set_01__listitem_chat_choice_comment/grid").gameObject, "listitem_chat_choice_comment");
            obj0.GetComponent<Multiplay_Chat_Symbol>().m_text.text = m_data.GetMessgae(0, i);
            obj0.GetComponent<Multiplay_Chat_Symbol>().tapEventHandler = DidTapMessage;
            // A click on the row button and the row's own tapEventHandler both lead to
            // DidTapMessage for that row.
            EventDelegate.Set(obj0.GetComponent<Multiplay_Chat_Symbol>().GetComponent<UIButton>().onClick, () =>
            {
                DidTapMessage(obj0.GetComponent<Multiplay_Chat_Symbol>());
            });

            GameObject obj1 = InstantiatePrefab(GetScript<Transform>("set_02__listitem_chat_choice_comment/grid").gameObject, "listitem_chat_choice_comment");
            obj1.GetComponent<Multiplay_Chat_Symbol>().m_text.text = m_data.GetMessgae(1, i);
            obj1.GetComponent<Multiplay_Chat_Symbol>().tapEventHandler = DidTapMessage;
            EventDelegate.Set(obj1.GetComponent<Multiplay_Chat_Symbol>().GetComponent<UIButton>().onClick, () =>
            {
                DidTapMessage(obj1.GetComponent<Multiplay_Chat_Symbol>());
            });

            GameObject obj2 = InstantiatePrefab(GetScript<Transform>("set_03__listitem_chat_choice_comment/grid").gameObject, "listitem_chat_choice_comment");
            obj2.GetComponent<Multiplay_Chat_Symbol>().m_text.text = m_data.GetMessgae(2, i);
            obj2.GetComponent<Multiplay_Chat_Symbol>().tapEventHandler = DidTapMessage;
            EventDelegate.Set(obj2.GetComponent<Multiplay_Chat_Symbol>().GetComponent<UIButton>().onClick, () =>
            {
                DidTapMessage(obj2.GetComponent<Multiplay_Chat_Symbol>());
            });

        }
	}

    private OptionSaveData m_data;
    public static string OPTION_FILE = "/00000003.dat";

	/// <summary>
	/// タブが押された時のSEを再生する
	/// </summary>
	private void DidTapTab()
	{
		// SE音声2個以上が再生されるのを防
		Sound_Manager.VO.Stop();
		// Playing sounds are stopped before the tap sound so sounds do not stack.
		Sound_Manager.SE.Stop();
		Sound_Manager.SE.PlaySE(ESEKind.eTAP);
	}

	//スライダー動作   SE
	private void OnDragEndSE()
	{
		// By the time the drag ends, Update has already applied the new SE volume, so the sample
		// plays at that level.
		Sound_Manager.VO.Stop();
		Sound_Manager.SE.Stop();
		Sound_Manager.SE.PlaySE(ESEKind.eTITLE);
	}

	//スライダー動作終了時のSE   VO
	private void OnDragEndVO()
	{
		Sound_Manager.VO.Stop();
		Sound_Manager.SE.Stop();
		// This stops other sound and plays a character voice sample at the new VO volume.
		Sound_Manager.VO.PlayCharaVO(3, 1);
	}
	/// <summary>
	/// 毎フレーム毎にSE・BGM・VOのボリューム（音量）を設定する。
	/// </summary>
	private void Update()
	{
        // The sliders are read every frame. Closing the dialog stops this, and DidTapBack saves
        // the last values.
        Sound_Manager.SE.Volume = this.GetScript<UISlider>("slider_SE").value;
        Sound_Manager.BGM.SetVolume(this.GetScript<UISlider>("slider_BGM").value);
        Sound_Manager.VO.Volume = this.GetScript<UISlider>("slider_VO").value;

	}

    private void DidTapMessage(Multiplay_Chat_Symbol sym)
    {
        Sound_Manager.SE.PlaySE(ESEKind.eENTER);
        // The popup is created as a child of this dialog and is prefilled with the row's current
        // text.
        popup_input_set pis = InstantiatePrefab(this.gameObject, "popup_input_set").GetComponent<popup_input_set>();
        pis.SetMultiplayChat(sym.m_text.text, (input) => {
            // DeleteFlag is set true only when the text is accepted. Both rejection paths set it
            // false and show a message.
            if (string.IsNullOrEmpty(input.Input) == true)
            {
                // 入力文字Null
                PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("SETUP_NO_INPUT"), null);
                pis.DeleteFlag = false;
            }
            else
            {
                bool ng = false;
                // The check runs only when the master banned-word list exists and is non-empty.
                // Each word is searched as a substring under the current culture, ignoring kana
                // type, width and case, so a katakana, full-width or upper-case form of a banned
                // word also matches. The first hit ends the search.
                if (BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.NGWORD != null && BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.NGWORD.LIST != null && BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.NGWORD.LIST.Length > 0)
                {
                    foreach (var ngword in BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.NGWORD.LIST)
                    {
                        var compareInfo = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;
                        if (compareInfo.IndexOf(input.Input, ngword.WORD, System.Globalization.CompareOptions.IgnoreKanaType | System.Globalization.CompareOptions.IgnoreWidth | System.Globalization.CompareOptions.IgnoreCase) >= 0)
                        {
                            ng = true;
                            break;
                        }
                    }
                }
                if (ng)
                {
                    // NG文字
                    PopupManager.Create<PopupOK>("PopupOK").Init(Localization.Get("SETUP_NG_MESSAGE"), null);
                    pis.DeleteFlag = false;
                }
                else
                {
                    // The accepted text goes only into the row label. It reaches the save data
                    // when DidTapBack runs.
                    sym.m_text.text = input.Input;
                    pis.DeleteFlag = true;
                }
            }
        }, null);
    }

    /// <summary>
    /// 戻るボタンが押されたことを判別する
    /// </summary>
	private void DidTapBack()
	{
		Destroy(this.gameObject);
        // Unity's Destroy takes effect at the end of the frame, so the controls read below still
        // exist here.
        m_data.SetBattleAnimeFlag(GetScript<UIToggle>("production_set/btn_01").value);
        m_data.SetBGMVolume(GetScript<UISlider>("slider_BGM").value);
        m_data.SetSEVolume(GetScript<UISlider>("slider_SE").value);
        m_data.SetVOVolume(GetScript<UISlider>("slider_VO").value);
        // Each row's position among its grid's children becomes its message index within that set.
        int index0 = 0, index1 = 0, index2 = 0;
        foreach (Transform transform in GetScript<Transform>("set_01__listitem_chat_choice_comment/grid"))
        {
            m_data.SetMessage(0, index0, transform.gameObject.GetComponent<Multiplay_Chat_Symbol>().m_text.text);
            index0++;
        }
        foreach (Transform transform in GetScript<Transform>("set_02__listitem_chat_choice_comment/grid"))
        {
            m_data.SetMessage(1, index1, transform.gameObject.GetComponent<Multiplay_Chat_Symbol>().m_text.text);
            index1++;
        }
        foreach (Transform transform in GetScript<Transform>("set_03__listitem_chat_choice_comment/grid"))
        {
            m_data.SetMessage(2, index2, transform.gameObject.GetComponent<Multiplay_Chat_Symbol>().m_text.text);
            index2++;
        }
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}
}
