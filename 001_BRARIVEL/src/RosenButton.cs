using UnityEngine;

/// <summary>
/// 路線ボタン。
/// </summary>
public class RosenButton: MonoBehaviour
{
	/// <summary>
	/// 新タグ
	/// </summary>
	public GameObject m_newIcon;

	/// <summary>
	/// 数字
	/// </summary>
	public UILabel m_numIcon;


	// 外部入力
	public void SetData( bool isNew, int questNum )
	{
		m_newIcon.gameObject.SetActive( isNew );
		// With a count of 0 or less the number is hidden, but its text is still set.
		m_numIcon.gameObject.SetActive( 0 < questNum );
		m_numIcon.text = questNum.ToString();
	}
}
