/*
 * Turns the player through ScriptCharaRot's SetRotationParam, with the same parameters minus the
 * character ID; a missing player ends at once.
 */
using UnityEngine;

namespace Adv2
{
    //プレイヤー回転
    public class ScriptPlayerRot : ScriptCharaRot
    {
        /// <summary>
        /// Indices are angle 0, time 1, motion 2 and wait 3. Wait defaults to -1 here, so the
        /// player turn waits unless 0 is given.
        /// </summary>
        private enum EParam
        {
            eRot,           //角度
            eTime,          //時間
            eMotion,        //モーションID
            eWait,          //待つかどうか
        }

        public override void Init(string[] data, bool skip)
        {
            //作成パラメータ
            float angleY = GetFloat(data, (int)EParam.eRot, 0.0f);
            float time = GetFloat(data, (int)EParam.eTime, 0.0f);
            //モーションID
            int iMotion = GetInt(data, (int)EParam.eMotion, 0);
            //操作待ちフラグ
            int iWait = GetInt(data, (int)EParam.eWait, -1);

            AdvPlayer player = Manager.Player;
            if (player == null)
            {
                End();
                return;
            }

            SetRotationParam(angleY, time, iMotion, player.gameObject, iWait);
        }
    }
}
