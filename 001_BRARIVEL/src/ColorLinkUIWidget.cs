/*
 * Mirrors the target widget's colour onto this object's UIWidget every frame, starting the frame
 * after that widget is found.
 */
using UnityEngine;

// 対象ウィジェットの色を自身のウィジェットにコピーする
[AddComponentMenu("NGUI/CS/ColorLinkUIWidget")]
public class ColorLinkUIWidget : MonoBehaviour
{
	[SerializeField]
	public UIWidget UIWidgetTarget;

	private UIWidget m_widget;

	void Update()
	{
		if( UIWidgetTarget == null )
			return;

		// 初回はウィジェットを取得するだけ
		if( m_widget == null )
		{
			m_widget = gameObject.GetComponent<UIWidget>();
			return;
		}

		m_widget.color = UIWidgetTarget.color;
	}
}
