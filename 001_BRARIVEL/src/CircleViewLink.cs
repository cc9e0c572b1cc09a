/*
 * Each frame, rotates this object about Z by the negative of a CircleView's base angle, offset by
 * DefaultRotation, so it turns with the carousel.
 */
using UnityEngine;

public class CircleViewLink : MonoBehaviour
{
	public CircleView ControlView;

	public Vector3 DefaultRotation;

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

	private void Update()
	{
		if ( ControlView == null ) {
			return;
		}

		// A Rotation of 30 with DefaultRotation z of 0 gives z -30.
		transform.rotation = Quaternion.Euler( DefaultRotation.x, DefaultRotation.y, DefaultRotation.z - ControlView.Rotation );
	}
}
