/*
 * Holds one object's position, single rotation angle, event number and hit size.
 */
using UnityEngine;

namespace mission
{
    public struct SEvObjData
    {
        public Vector3 position;

        public float eulerRot;

        public int eventNum;

        public Vector3 hitSize;
    }
}
