using UnityEngine;
using System.Runtime.InteropServices;

namespace mission
{
	/// <summary>
	/// Placed stage object; the prefab name is loaded from "Stage/".
	/// </summary>
	public struct SLocObj
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string prfName;

		public Vector3 pos;

		public Quaternion rotation;
	}
}
