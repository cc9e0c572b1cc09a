using UnityEngine;

/// <summary>
/// 魔神スクリーンショット時に利用する描画座標。
/// インスペクタで設定する。
/// </summary>
[AddComponentMenu("BRARIVEL/Majin/MajinCaptureDrawData")]
public class MajinCaptureDrawData : MonoBehaviour
{

		/// <summary>
		/// 座標。
		/// </summary>
		[SerializeField]
		public Vector3 CapturePosition = Vector3.zero;

		/// <summary>
		/// スケール。
		/// </summary>
		[SerializeField]
		public Vector3 CaptureScale = Vector3.one;
}
