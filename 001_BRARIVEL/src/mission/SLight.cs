using UnityEngine;

namespace mission
{
	/// <summary>
	/// Stage light record, the last record of a stage file.
	/// </summary>
	public struct SLight
	{
		public Vector3 position;

		public Quaternion rotation;

		public Color color;
	}
}
