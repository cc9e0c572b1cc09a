/*
 * Creates or deletes an effect identified by effect and object IDs and ends in the same frame.
 */
using UnityEngine;

namespace Adv2
{
    /// <summary>
    /// エフェクト再生
    /// </summary>
    public class ScriptEffect : ScriptBase
    {
        /// <summary>
        /// Indices follow this declaration, not the read order: on/off 0, object 1, effect 2, NPC
        /// 3, position 4 to 6. For example 1,-1,5,2,0,1,0 creates effect 5 at 0,1,0 with NPC 2's
        /// transform.
        /// </summary>
        private enum EParam
        {
            eOnOff,
						eObjID,
            eFxID,
            eNpcID,
            ePosX,
            ePosY,
            ePosZ,
        }

        public override void Init(string[] data, bool skip)
        {
            int iOnOff = GetInt(data, (int)EParam.eOnOff, 0);
						int iFxID		= GetInt(data, (int)EParam.eFxID,	0);
						int iObjID	= GetInt(data, (int)EParam.eObjID,	-1);
            int iNpcID = GetInt(data, (int)EParam.eNpcID, -1);
            float fPosX = GetFloat(data, (int)EParam.ePosX, 0f);
            float fPosY = GetFloat(data, (int)EParam.ePosY, 0f);
            float fPosZ = GetFloat(data, (int)EParam.ePosZ, 0f);

            if (iOnOff > 0)
            {
                //生成
                Vector3 pos = new Vector3(fPosX, fPosY, fPosZ);
                
                Transform trans = null;
                // A negative or unknown NPC ID leaves the transform null, so the effect is created
                // without it.
                if (iNpcID >= 0)
                {
                    AdvNpc npc = GetNpc(iNpcID);
                    if (npc != null)
                    {
                        trans = npc.gameObject.transform;
                    }
                }

								Manager.CreateFx( iFxID, iObjID, pos, trans);
            }
            else
            {
                //削除
								Manager.DeleteFx( iFxID, iObjID );
            }

            End();
        }
    }
}
