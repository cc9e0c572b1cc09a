using UnityEngine;
using System.Collections;

/// <summary>
/// 動画プレーヤ.
/// </summary>
public class Warp_MoveMovie : MonoBehaviour
{
    /// <summary>
    /// 再生終了フラグ.
    /// </summary>
    public bool IsEnd { get; set; }
	public float m_dispTime = 2f;

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <returns>The start.</returns>
	IEnumerator Start()
	{
		IsEnd = false;
		Sound_Manager.SE.PlaySE( ESEKind.eERIA_OPEN, false, 1.5f); 

		// Warp_Scene polls IsEnd, so the arrival step lasts m_dispTime seconds.
		yield return new WaitForSeconds(m_dispTime);
		IsEnd = true;
	}
}
