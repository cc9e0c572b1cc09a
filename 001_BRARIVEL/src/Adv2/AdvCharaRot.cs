/*
 * Turns a character about the y axis to a target angle over a set time, the rotation counterpart
 * of AdvCharaMove. A motion plays while turning, the idle motion follows, and the component
 * destroys itself at the end.
 */
using UnityEngine;

namespace Adv2
{
	public class AdvCharaRot : MonoBehaviour
	{
		private float m_srcRot;

		private float m_targetRot;

		private float m_progTime;

		private float m_curTime;

		private AdvCharaMotion m_motionCtrl;

		public bool IsRot
		{
			get;
			set;
		}

		private void Update()
		{
			if (IsRot)
			{
				Rotation();
			}
		}

		public void StartRot(float angleY, float time, int motion, AdvCharaMotion motionCtrl)
		{
			m_motionCtrl = motionCtrl;
			m_srcRot = base.gameObject.transform.localEulerAngles.y;
			m_targetRot = angleY;
			m_progTime = time;
			m_curTime = 0f;
			if (m_progTime < 0.001f)
			{
				// Sets the whole local rotation, so any x or z tilt becomes zero.
				base.gameObject.transform.localRotation = Quaternion.AngleAxis(angleY, Vector3.up);
				Object.Destroy(this);
			}
			else
			{
				if (m_motionCtrl != null)
				{
					m_motionCtrl.PlayAnim(motion);
				}
				IsRot = true;
			}
		}

		private void Rotation()
		{
			m_curTime += Time.deltaTime;
			float num = Mathf.Clamp(m_curTime / m_progTime, 0f, 1f);
			// Blends the angle numbers directly; for example, 90 to 180 at half time gives 135.
			float y = Mathf.Lerp(m_srcRot, m_targetRot, num);
			base.gameObject.transform.localRotation = Quaternion.AngleAxis(y, Vector3.up);
			if (num >= 1f)
			{
				if (m_motionCtrl != null)
				{
					m_motionCtrl.PlayAnim(GameDefine.cIdleMotionIdx);
					m_motionCtrl = null;
				}
				IsRot = false;
				Object.Destroy(this);
			}
		}
	}
}
