/*
 * Converts a horizontal field of view for a given render size into the matching vertical one, and
 * recomputes only when an input changes.
 */
using System;
using UnityEngine;

public class CalcFov_Max2Unity : MonoBehaviour
{
	private float m_fRender_Fov_Log;

	public float m_fRender_Fov = 60f;

	public Vector2 m_vecRender_Rect = new Vector2(700f, 350f);

	private Vector2 m_vecRender_Rect_Log = Vector2.zero;

	public float m_fUnity_Fov = 60f;

	private void Update()
	{
		bool flag = false;
		if (m_fRender_Fov_Log != m_fRender_Fov)
		{
			flag = true;
		}
		if (m_vecRender_Rect.x != m_vecRender_Rect_Log.x || m_vecRender_Rect.y != m_vecRender_Rect_Log.y)
		{
			flag = true;
		}
		if (flag)
		{
			m_fRender_Fov_Log = m_fRender_Fov;
			m_vecRender_Rect_Log = m_vecRender_Rect;
			m_fUnity_Fov = CalcFov_H2V(m_fRender_Fov, m_vecRender_Rect);
		}
	}

	private float CalcFov_H2V(float fFov, Vector2 vecRect)
	{
		// Any side or angle under 1 gives a result of 0.
		if (vecRect.x < 1f)
		{
			return 0f;
		}
		if (vecRect.y < 1f)
		{
			return 0f;
		}
		if (fFov < 1f)
		{
			return 0f;
		}
		float num = fFov * ((float)Math.PI / 180f);
		float num2 = vecRect.y;
		float num3 = vecRect.x;
		// Finds the distance at which half the width spans half the horizontal angle, then takes
		// the vertical angle from half the height at that distance. With 60 degrees and 700 by 350
		// the result is about 32.2 degrees.
		float num4 = Mathf.Cos(num / 2f) * (num3 / 2f) / Mathf.Sin(num / 2f);
		float num5 = Mathf.Atan(num2 / 2f / num4) * 2f;
		return num5 * 57.29578f;
	}
}
