/*
 * Turns an NPC to a Y angle over a time while playing a motion, through an AdvCharaRot component
 * added to the character. With wait set, Update ends the command once the component's rotating
 * flag clears; otherwise it ends at once.
 */
using UnityEngine;

namespace Adv2
{
    //キャラ回転
    public class ScriptCharaRot : ScriptBase
    {
        private enum EParam
        {
            eID,            //キャラID
            eRot,           //角度
            eTime,          //時間
            eMotion,        //モーションID
            eWait,          //待つかどうか
        }

        private AdvCharaRot m_charaRot = null;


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

            //作成パラメータ
            float angleY = GetFloat(data, (int)EParam.eRot, 0.0f);
            float time = GetFloat(data, (int)EParam.eTime, 0.0f);
            //モーションID
            int iMotion = GetInt(data, (int)EParam.eMotion, 0);
            //操作待ちフラグ
            int iWait = GetInt(data, (int)EParam.eWait, 0);

            // Wait defaults to 0 here, so an NPC turn does not wait unless asked, while
            // ScriptPlayerRot defaults it to -1 and waits.
            SetRotationParam(angleY, time, iMotion, npc.gameObject, iWait);
        }


        //回転処理
        public void SetRotationParam(float angleY, float time, int iMotion, GameObject chara, int iWait)
        {
            // Suspend forces zero time and no wait, so the turn is applied and the command ends in
            // the same frame. ScriptPlayerRot reuses this method with the player object.
            if (GameStateManager.Mission.IsSuspend)
            {
                time = 0.0f;
                iWait = 0;
            }

            //キャラをアクティブにしておく
            Manager.SetActiveCharaRoot(true);

            m_charaRot = chara.AddComponent<AdvCharaRot>();
            AdvCharaMotion charaMotion = chara.GetComponent<AdvCharaMotion>();
            m_charaRot.StartRot(angleY, time, iMotion, charaMotion);

            bool isWait = (iWait != 0);
            if (false == isWait)
            {
                End();
            }
        }


        protected override void Update()
        {
            if (null == m_charaRot || (false == m_charaRot.IsRot))
            {
                End();
            }
        }
    }
}
