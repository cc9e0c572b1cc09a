using UnityEngine;

/// <summary>
/// Lets the back key trigger the UIButton on the same GameObject.
/// </summary>
public class BackkeyControl : MonoBehaviour
{
	// ==================================================
	// PRIVATE VAR

	private UIButton m_button = null;

	// ==================================================
	// P R O P E R T Y

	public bool IsEnabled
	{
		get
		{
            if (m_button == null)
            {
                return false;
            }
			if( m_button.isEnabled == false)
			{
				return false;
			}
			return true;
		}
	}
	// ==================================================
	// PUBLIC FUNC
	public void onClick()
	{
		if ( m_button == null )
		{
			return;
		}
		// Runs the button's NGUI onClick delegates directly, without a real click.
		EventDelegate.Execute( m_button.onClick );
	}
	// ==================================================
	// M O N O B E H A V I O U R
	private void Awake()
	{
		m_button = gameObject.GetComponent<UIButton>();
	}
}
