/*
 * Copies the state of a target NGUI UIButton onto this object's own UIWidget as one of four
 * colours, writing the colour only when the state changes.
 */
using UnityEngine;

// ボタンの状態に合わせて自身のウィジェットの色を変える
[AddComponentMenu("NGUI/CS/ColorLinkUIButton")]
public class ColorLinkUIButton : MonoBehaviour
{
	[SerializeField]
	public UIButton UIButtonTarget;

	private int m_state;
	private UIWidget m_widget;

	public Color normal = Color.white;
	public Color hover = new Color( 0.88235295f, 0.78431374f, 0.5882353f, 1f );
	public Color pressed = new Color( 0.7176471f, 0.6392157f, 0.48235294f, 1f );
	public Color disabledColor = Color.grey;

	void Awake()
	{
		// -1 matches no button state, so the first comparison counts as a change and a colour is
		// applied.
		m_state = -1;
	}

	void Update()
	{
		if( UIButtonTarget == null )
			return;

		// 初回はウィジェットを取得するだけ
		if( m_widget == null )
		{
			// The widget is fetched in the first Update and colouring starts on the next one; if
			// the object has no UIWidget, this lookup repeats every frame.
			m_widget = gameObject.GetComponent<UIWidget>();
			return;
		}

		// 状態が変わった時だけ色を更新
		if( m_state == (int)UIButtonTarget.state )
			return;
		m_state = (int)UIButtonTarget.state;

		switch( UIButtonTarget.state )
		{
		case UIButtonColor.State.Normal:
			m_widget.color = normal;
			break;
		case UIButtonColor.State.Hover:
			m_widget.color = hover;
			break;
		case UIButtonColor.State.Pressed:
			m_widget.color = pressed;
			break;
		case UIButtonColor.State.Disabled:
			m_widget.color = disabledColor;
			break;
		}
	}
}
