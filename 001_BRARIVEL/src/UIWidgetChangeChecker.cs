/*
 * Watches the sibling UIWidget's color, in edit mode too, and calls MarkAsChanged whenever it
 * differs from the last frame so the widget is redrawn.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/UIWidget Change Checker")]
[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class UIWidgetChangeChecker : MonoBehaviour {

	private UIWidget m_widget = null;
	private Color m_prevColor;
	
	#region UnityMethods
	void Awake()
	{
		m_widget = GetComponent<UIWidget>();
		if( m_widget != null )
		{
			m_prevColor = m_widget.color;
		}
	}
	
	void Update()
	{
		if( m_widget == null )
		{
			return;
		}

		if( m_prevColor != m_widget.color )
		{
			m_prevColor = m_widget.color;
			m_widget.MarkAsChanged();
		}
	}
	#endregion
}
