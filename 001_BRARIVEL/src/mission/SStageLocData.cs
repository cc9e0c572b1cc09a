/*
 * Holds a stage's area and stage IDs, its start position and rotation, and its NPC, exit-data,
 * checkpoint and object numbers.
 */
using UnityEngine;

namespace mission
{
    public struct SStageLocData
    {
        public int m_areaID;

        public int m_stageID;

        public UnityEngine.Vector3 m_startPos;

        public float m_startRot;

        public int m_npcNum;

        public byte m_exitDataNum;

        public byte m_checkPointNum;

        public short m_padding16;

        public int m_objNum;
    }
}
