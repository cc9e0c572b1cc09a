/*
 * Watches the sibling UIWidget's color, and on a change marks that widget and every widget found
 * beneath it as changed.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/UIWidget Change Checker Inchildren")]
[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class UIWidgetChangeCheckerInChildren : MonoBehaviour {

	private UIWidget m_parentWidget = null;
	private UIWidget[] m_widgets = null;
	private Color m_prevColor;
	
	#region UnityMethods
	void Awake()
	{
		m_parentWidget = GetComponent<UIWidget>();
		// Captured once in Awake, so widgets added under this object later are never marked.
		m_widgets = GetComponentsInChildren<UIWidget>();
		if( m_parentWidget != null )
		{
			m_prevColor = m_parentWidget.color;
		}
	}
	
	void Update()
	{
		if( m_parentWidget == null || m_widgets.Length == 0 )
		{
			return;
		}

		if( m_prevColor != m_parentWidget.color )
		{
			m_prevColor = m_parentWidget.color;
			m_parentWidget.MarkAsChanged();
			foreach( var widget in m_widgets )
			{
				widget.MarkAsChanged();
			}
		}
	}
	#endregion
}
