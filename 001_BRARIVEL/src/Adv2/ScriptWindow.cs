/*
 * Opens the talk window with the given type or, when the second parameter is EOnOff.eOff, closes
 * it and restores the character display, then ends.
 */
namespace Adv2
{
    /// <summary>
    /// ウィンドウ
    /// </summary>
    public class ScriptWindow : ScriptBase
    {
        private enum EParam : int
        {
            eWndType,
            eOnOff,    
            eDeleteChara, // キャラを削除する？
        }

        public ScriptWindow()
        {
        }

	    //------------------------------------------------------------------------------------
	    public override void Init(string[] data, bool skip)
	    {
	        int wndType = GetInt(data, (int)EParam.eWndType, -1);
	        // Any on/off value other than EOnOff.eOff opens the window with wndType.
	        int onOff = GetInt(data, (int)EParam.eOnOff, -1);
	        int deleteChara = GetInt(data, (int)EParam.eDeleteChara, 0);

	        if (onOff == (int)EOnOff.eOff)
	        {
	            Manager.m_UIMng.m_TalkWindow.CloseWindow();

                Manager.SetActiveCharaRoot(true);
                Manager.ResumCharaMotion();
                Manager.m_UIMng.m_iconRoot.SetActive(false);
                Manager.SetActiveToonBack(false);

                // The character is removed only when the third parameter equals EOnOff.eOff; any
                // other value keeps it.
                if (deleteChara == (int)EOnOff.eOff)
                {
                    // キャラも消す
                    Manager.DelLive2DChara();
                }
	        }
	        else
	        {
	            Manager.m_UIMng.m_TalkWindow.OpenWindow(wndType);
	        }

	        End();
	    }
	}
}
