/*
 * Moves an NPC to a position over a time while playing a motion, by adding an AdvCharaMove
 * component to the character. When waiting, Update polls that component each frame until its move
 * flag clears. SetMoveParam holds the shared steps and also hides the UI icon root on every call;
 * ScriptMovePlayer reuses it for the player with its own parameter layout. A suspended mission
 * collapses the move to zero time and no wait.
 */
using UnityEngine;

namespace Adv2
{
    //キャラ移動
    public class ScriptCharaMove : ScriptBase
    {
        /// <summary>
        /// Y has the last index and defaults to 0. For example 3,5,1.5,2 moves NPC 2 to X 3, Z 5
        /// over 1.5 seconds and waits, because wait defaults to -1.
        /// </summary>
        private enum EParam
        {
            ePosX,          //X座標
            ePosZ,          //Z座標
            eTime,          //時間
            eID,            //キャラID
            eMotion,        //モーションID
            eWait,          //待つかどうか
            ePosY,          //Y軸
        }

        private AdvCharaMove m_charaMove = null;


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

            //キャラID
            int id = GetInt(data, (int)EParam.eID, -1);
            AdvNpc npc = GetNpc(id);
            if( npc == null)
            {
                End();
                return;
            }

            //モーションID
            int iMotion = GetInt(data, (int)EParam.eMotion, 0);
            //操作待ちフラグ
            int iWait = GetInt(data, (int)EParam.eWait, -1);

            SetMoveParam(posx, posz, posy, time, iMotion, npc.gameObject, iWait);
        }


        protected void SetMoveParam(float posX, float posZ, float posY, float time, int iMotion, GameObject chara, int iWait)
        {
            // isMove is taken before suspend forces time to zero, so a timed move still reports as
            // a move when suspended.
            bool isMove = (time > 0.0f);

            if( GameStateManager.Mission.IsSuspend )
            {
                time = 0.0f;
                iWait = 0;
            }

            //キャラをアクティブにしておく
            Manager.SetActiveCharaRoot(true);

            m_charaMove = chara.AddComponent<AdvCharaMove>();
            AdvCharaMotion charaMotion = chara.GetComponent<AdvCharaMotion>();
            m_charaMove.StartMove(posX, posZ, posY, time, iMotion, charaMotion, isMove);

            bool isWait = (iWait != 0);
            if( false == isWait )
            {
                End();
            }

            //鏡矢時計演出の瞬き用
            Manager.m_UIMng.m_iconRoot.SetActive( false );
        }


        protected override void Update()
        {
            if( null == m_charaMove || (false==m_charaMove.IsMove) )
            {
                End();
            }
        }
    }
}
