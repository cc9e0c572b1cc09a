/*
 * Forwards NGUI press and drag events received by this object to a CircleView. When none is
 * assigned, it takes the first active one found.
 */
using UnityEngine;

public class CircleViewController : MonoBehaviour
{
	public CircleView ControlView;

	private void Awake()
	{
		if ( ControlView != null ) {
			return;
		}

		var list = NGUITools.FindActive<CircleView>();

		foreach ( CircleView cv in list ) {
			ControlView = cv;
			break;
		}
	}

	private void OnPress( bool bPress )
	{
		ControlView.OnPress( bPress );
	}

	private void OnDrag( Vector2 delta )
	{
		ControlView.OnDrag( delta );
	}
}
