/*
 * Holds one NPC's model name, resource type, position and rotation angle, enemy flag and level,
 * event number and NPC number.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace mission
{
    public struct SNpcData
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string modelName;

        public int resType;

        public Vector3 position;

        public float eulerRot;

        public bool isEnemy;

        public int enemyLv;

        public int eventNum;

        public short npcNumber;
    }
}
