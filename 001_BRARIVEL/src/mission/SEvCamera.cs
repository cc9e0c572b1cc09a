/*
 * Holds one camera setup: placement, field of view, near and far distances, and a background name.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace mission
{
    public struct SEvCamera
    {
        public Vector3 position;

        public Quaternion rotation;

        public float fov;

        public float fNear;

        public float fFar;

        /// <summary>
        /// When marshaled, this is an inline buffer of 32 characters, terminator included.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string bgName;
    }
}
