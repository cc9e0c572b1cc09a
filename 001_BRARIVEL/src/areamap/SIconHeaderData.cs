/*
 * Area map header record; background name marshals as a fixed 32-character in-line buffer.
 */
using System.Runtime.InteropServices;

namespace areamap
{
	// エリアマップヘッダー情報.
	public struct SIconHeaderData
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string bgName;   // 背景名.
		public int count;       // アイコン数.
	}
}
