using UnityEngine;

/// <summary>
/// 依頼詳細の出没魔神表示用
/// </summary>
public class QuestInfoMajinIcon : MonoBehaviour
{
	/// <summary>
	/// 新着マーク参照用
	/// </summary>
	public GameObject	m_goNew;
	/// <summary>
	/// アイコン参照用
	/// </summary>
	public UISprite		m_sIconSprite;

	public void Init( int majinID, bool newMark = true )
	{
		// The icon sprite comes from majinID, and the new mark is shown unless newMark is false.
		m_sIconSprite.spriteName = Battle.GetMajinCapIconName( majinID );
		m_goNew.SetActive( newMark );
	}
}
