/*
 * Spins RotationTarget about Y: each horizontal drag sets a spin speed that Update shrinks by 10%
 * per frame, starting from -160 degrees.
 */
using UnityEngine;
using BradeRel.Unity;

public class RotationDragControl : MonoBehaviour {
	public Transform RotationTarget;
	private Vector3 m_delta = new Vector3(0, 0, 0);
	private Vector3 m_rotation = new Vector3(0, -160, 0);

	void Update () {
		// e.g. a drag delta.x of 10 adds -9, -8.1, ... degrees, summing to about -90.
		m_delta *= 0.9f;
		m_rotation = m_rotation + m_delta;
		RotationTarget.localRotation = Quaternion.Euler(m_rotation);
	}

	void OnDrag(Vector2 delta){
		m_delta = new Vector3(0, -delta.x, 0);
	}
}
