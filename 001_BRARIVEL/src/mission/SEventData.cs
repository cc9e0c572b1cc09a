/*
 * Holds one event's unlock and lock progress values, its script number and name, and flags for
 * enemy, force, importance and checkpoint.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace mission
{
    public struct SEventData
    {
        public short unlockProgress;

        public short lockProgress;

        public int scriptNum;

        public bool isEnemy;

        public bool isForce;

        public bool isImportant;

        public sbyte isCheckPoint;

        public short padding32;

        /// <summary>
        /// When marshaled, this is an inline buffer of 32 characters, terminator included.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string scriptName;
    }

}
