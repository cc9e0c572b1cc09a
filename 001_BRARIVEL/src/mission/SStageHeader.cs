using UnityEngine;
using System.Runtime.InteropServices;

namespace mission
{
	/// <summary>
	/// Stage file header; field order and sizes fix the record layout.
	/// </summary>
	public struct SStageHeader
	{
		public Vector3 exitPos;

		public Vector3 exitDir;

		public Vector3 cameraPos;

		public Vector3 cameraDir;

		public float cameraFov;

		public float cameraNear;

		public float cameraFar;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string bgTexture;

		public int locObjNum;

		public int evCamNum;
	}
}
