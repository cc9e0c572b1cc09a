/*
 * Two script commands for branching: ScriptSelect shows the choices and jumps to the chosen branch
 * label, and ScriptSelectEnd jumps to the shared end label. Each non-empty parameter becomes a
 * choice whose button calls Select_1 or Select_2 by name. The chosen index sends the script to
 * sel_1 or sel_2, and Update ends the command on a later frame.
 */
using System.Collections.Generic;

namespace Adv2
{
    /// <summary>
    /// 選択肢
    /// </summary>
    public class ScriptSelect : ScriptBase
    {

        private bool m_isSelect;
        private List<string> m_listText;

        private enum EParam : int
        {
            eSelect01,
            eSelect02,
        }

        public ScriptSelect()
        {
            m_listText = new List<string>();
        }

        //------------------------------------------------------------------------------------
        public override void Init(string[] data, bool skip)
        {
            if (GameStateManager.Mission.IsSuspend)
            {
                End();
                return;
            }

            int cnt = 0;

            Manager.m_UIMng.SetSelectActive(true);
            Manager.m_UIMng.SetAnchorsActive(false);

            // Empty parameters take no slot, so with "A", "", "B" slot 0 is A calling Select_1 and
            // slot 1 is B calling Select_2, and m_listText indexes match these slots.
            for (int i = 0; i < data.Length; i++)
            {
                if (!string.IsNullOrEmpty(data[i]))
                {
                    Manager.m_UIMng.SetSelection(cnt, data[i], this, "Select_" + (cnt + 1).ToString());

                    m_listText.Add(data[i]);

                    cnt++;
                }
            }

        }

        public void Select_1()
        {
            OnSelect(0);
        }

        public void Select_2()
        {
            OnSelect(1);
        }

        protected void OnSelect(int selIdx)
        {
            // The chosen text goes into the log between line breaks before the jump.
            Manager.m_UIMng.AddLog("\n" + m_listText[selIdx] + "\n");
            Manager.JumpCommand("sel_" + (1 + selIdx).ToString());
            m_isSelect = true;
        }

        protected override void Update()
        {
            // Ending is deferred through m_isSelect to the first Update after the choice.
            if (m_isSelect)
            {
                End();
            }
        }

        //------------------------------------------------------------------------------------
        public override void Skip()
        {
            // no step
        }

        //------------------------------------------------------------------------------------
        protected override void End()
        {
            Manager.m_UIMng.SetSelectActive(false);
            base.End();
        }
    }

    //--------------------------------------------------------------------------------------------------
    /// <summary>
    /// 選択肢終了
    /// </summary>
    public class ScriptSelectEnd : ScriptBase
    {
        public ScriptSelectEnd()
        {
        }

        //------------------------------------------------------------------------------------
        public override void Init(string[] data, bool skip)
        {
            // Reads no parameters, jumps to endsel and ends at once.
            Manager.JumpCommand("endsel");

            End();
        }
    }
}
