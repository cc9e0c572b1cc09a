/*
 * Moves the player through ScriptCharaMove's SetMoveParam and Update, reading its own layout
 * without a character ID; a missing player or empty data ends at once.
 */
using UnityEngine;

namespace Adv2
{
    //プレイヤー移動
    public class ScriptMovePlayer : ScriptCharaMove
    {
        /// <summary>
        /// Indices are X 0, Z 1, time 2, motion 3, wait 4 and Y 5. Motion defaults to -1 here
        /// instead of the NPC's 0, and wait defaults to -1, so the command waits.
        /// </summary>
        private enum EParam
        {
            ePosX,          //X座標
            ePosZ,          //Z座標
            eTime,          //時間
            eMotion,        //モーションID
            eWait,          //待つかどうか
            ePosY,          //Y軸
        }

        public override void Init(string[] data, bool skip)
        {
            if (data.Length == 0)
            {
                End();
                return;
            }

            //作成パラメータ
            float posx = GetFloat(data, (int)EParam.ePosX, 0.0f);
            float posz = GetFloat(data, (int)EParam.ePosZ, 0.0f);
            float posy = GetFloat(data, (int)EParam.ePosY, 0.0f);
            float time = GetFloat(data, (int)EParam.eTime, 0.0f);

            //モーションID
            int iMotion = GetInt(data, (int)EParam.eMotion, -1);
            //操作待ちフラグ
            int iWait = GetInt(data, (int)EParam.eWait, -1);

            AdvPlayer player = Manager.Player;
            if (player == null)
            {
                End();
                return;
            }

            SetMoveParam(posx, posz, posy, time, iMotion, player.gameObject, iWait);
        }
    }
}
