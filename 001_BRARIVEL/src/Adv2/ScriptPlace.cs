/*
 * Opens or closes the place name display and ends in the same frame; suspend or empty data does
 * nothing.
 */
using UnityEngine;

namespace Adv2
{
    //場所表示
    public class ScriptPlace : ScriptBase
    {
        protected enum EParam
        {
            eONOFF,		//表示オンオフ
            eName,		//名前
            eRubi,		//ルビ
        }

        public override void Init(string[] data, bool skip)
        {
            if (GameStateManager.Mission.IsSuspend)
            {
                End();
                return;
            }

            if (data.Length == 0)
            {
                End();
                return;
            }

            int iOnOff = GetInt(data, (int)EParam.eONOFF, -1);
            string strName = GetParam(data, (int)EParam.eName, string.Empty);

            // Only 0 closes. Any other value, including the default -1 when the field is blank,
            // opens the display with the name and an empty second string.
            if (iOnOff == 0)
            {
                Manager.m_UIMng.ClosePlace();
            }
            else
            {
                Manager.m_UIMng.OpenPlace(strName,string.Empty);
            }

            End();
        }
    }
}
