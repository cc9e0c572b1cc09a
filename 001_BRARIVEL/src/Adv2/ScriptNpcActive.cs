/*
 * Shows or hides an NPC by activating its object and ends in the same frame; SetActive is shared
 * with ScriptPlayerActive.
 */
using UnityEngine;

namespace Adv2
{
    //NPCアクティブ設定
    public class ScriptNpcActive : ScriptBase
    {
        private enum EParam
        {
            eID,        //キャラID
            eOnOff, 	//アクティブにする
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

            //アクティブにする
            int iOnOff = GetInt(data, (int)EParam.eOnOff, -1);
            // On/off defaults to -1, so only a value above 0 activates; a blank value hides the
            // NPC.
            bool isActive = (iOnOff > 0);

            SetActive(npc.gameObject, isActive);
        }

        protected void SetActive(GameObject obj, bool active)
        {
            obj.SetActive(active);

            if (active)
            {
                //非表示中はモーションを止めているので、表示時に再開をする
                AdvCharaMotion charaMotion = obj.GetComponent<AdvCharaMotion>();
                // Objects without an AdvCharaMotion are activated without a resume.
                if (charaMotion != null)
                {
                    charaMotion.Resume();
                }
            }

            End();
        }
    }
}
