/*
 * Turns an NPC to face the player in one step and ends in the same frame; empty data, an unknown
 * NPC or no player ends without turning.
 */
using UnityEngine;

namespace Adv2
{
    //キャラクターをプレイヤー方向に向かせる
    public class ScriptCharaFaceToPlayer : ScriptBase
    {
        private enum EParam
        {
            eID,        //キャラID
        }

        public override void Init(string[] data, bool skip)
        {
            if (data.Length == 0)
            {
                End();
                return;
            }

            //キャラID
            int id = GetInt(data, (int)EParam.eID, -1);
            AdvNpc npc = GetNpc(id);
            if (npc == null)
            {
                End();
                return;
            }

            AdvPlayer player = Manager.Player;
            if (player == null)
            {
                End();
                return;
            }

            Vector3 pos = player.gameObject.transform.localPosition;
            // Using the NPC's own height for the target keeps the turn on the horizontal plane, so
            // the NPC does not tilt up or down.
            pos.y = npc.gameObject.transform.localPosition.y;

            npc.gameObject.transform.LookAt(pos);

            End();
        }
    }
}
