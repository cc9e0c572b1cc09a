/*
 * Plays a motion on an NPC and ends in the same frame; a missing NPC ends without playing.
 */
using UnityEngine;

namespace Adv2
{
    //キャラクターモーション
    public class ScriptCharaMotion : ScriptBase
    {
        private enum EParam
        {
            eID,        //キャラID
            eMotion,    //モーションID
        }

        public override void Init(string[] data, bool skip)
        {
            //キャラID
            int id = GetInt(data, (int)EParam.eID, -1);
            AdvNpc npc = GetNpc(id);
            if (npc == null)
            {
                End();
                return;
            }

            //モーションID
            int iMotion = GetInt(data, (int)EParam.eMotion, -1);

            SetMotionParam(npc.gameObject, iMotion);
        }

        /// <summary>
        /// Shared with ScriptPlayerMotion, which passes the player object instead; it ends the
        /// command itself, so Init calls no End after it.
        /// </summary>
        protected void SetMotionParam(GameObject chara, int iMotion)
        {
            AdvCharaMotion charaMotion = chara.GetComponent<AdvCharaMotion>();
            charaMotion.PlayAnim(iMotion, true);

            //1回処理したら終わる
            End();
        }
    }
}
