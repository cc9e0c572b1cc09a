/*
 * Plays a motion on the player through ScriptCharaMotion's SetMotionParam, reading the motion ID
 * from index 0 with a default of -1; a missing player ends at once.
 */
using UnityEngine;

namespace Adv2
{
    //プレイヤーモーション
    public class ScriptPlayerMotion : ScriptCharaMotion
    {
        private enum EParam
        {
            eMotion,    //モーションID
        }

        public override void Init(string[] data, bool skip)
        {
            //モーションID
            int iMotion = GetInt(data, (int)EParam.eMotion, -1);

            AdvPlayer player = Manager.Player;
            if (player == null)
            {
                End();
                return;
            }

            SetMotionParam(player.gameObject, iMotion);
        }
    }
}
