/*
 * Shows or hides the player through ScriptNpcActive's SetActive, reading on/off from index 0 with
 * a default of -1, which hides; a missing player ends at once.
 */
using UnityEngine;

namespace Adv2
{
    //プレイヤーアクティブ設定
    public class ScriptPlayerActive : ScriptNpcActive
    {
        private enum EParam
        {
            eOnOff,	//アクティブにする
        }

        public override void Init(string[] data, bool skip)
        {
            //アクティブにする
            int iOnOff = GetInt(data, (int)EParam.eOnOff, -1);
            bool isActive = (iOnOff > 0);

            AdvPlayer player = Manager.Player;
            if (player == null)
            {
                End();
                return;
            }
 
            SetActive(player.gameObject, isActive);
        }
    }
}
