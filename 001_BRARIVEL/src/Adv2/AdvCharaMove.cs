/*
 * Moves a character in a straight line to a target local position over a set time, playing a
 * motion while moving and the idle motion afterwards. The component destroys itself when done, so
 * each move needs a fresh instance.
 */
using UnityEngine;

namespace Adv2
{
	public class AdvCharaMove : MonoBehaviour
	{
		private Vector3 m_srcPos;

		private Vector3 m_targetPos;

		private float m_moveTime;

		private float m_curTime;

		private AdvCharaMotion m_motionCtrl;

		public bool IsMove
		{
			get;
			set;
		}

		private void Update()
		{
			if (IsMove)
			{
				Move();
			}
		}

		/// <summary>
		/// Arguments come in x, z, y order and are stored as a Vector3 of x, y, z.
		/// </summary>
		public void StartMove(float x, float z, float y, float time, int motion, AdvCharaMotion motionCtrl, bool isLookAt)
		{
			m_motionCtrl = motionCtrl;
			m_srcPos = base.gameObject.transform.localPosition;
			m_targetPos = new Vector3(x, y, z);
			m_moveTime = time;
			m_curTime = 0f;
			if (isLookAt)
			{
				Vector3 vector = m_targetPos;
				// The look target takes the start height, so the character is not tilted up or
				// down.
				vector.y = m_srcPos.y;
				base.gameObject.transform.LookAt(vector);
			}
			// Under 0.001 seconds the character snaps to the target and no motion is played.
			if (m_moveTime < 0.001f)
			{
				base.gameObject.transform.localPosition = m_targetPos;
				Object.Destroy(this);
			}
			else
			{
				if (m_motionCtrl != null)
				{
					m_motionCtrl.PlayAnim(motion);
				}
				IsMove = true;
			}
		}

		private void Move()
		{
			m_curTime += Time.deltaTime;
			float num = Mathf.Clamp(m_curTime / m_moveTime, 0f, 1f);
			// Linear blend; for example, 0.5 seconds into a 2-second move the position is a
			// quarter of the way to the target.
			Vector3 localPosition = num * m_targetPos + (1f - num) * m_srcPos;
			base.gameObject.transform.localPosition = localPosition;
			if (num >= 1f)
			{
				if (m_motionCtrl != null)
				{
					m_motionCtrl.PlayAnim(GameDefine.cIdleMotionIdx);
					m_motionCtrl = null;
				}
				IsMove = false;
				Object.Destroy(this);
			}
		}
	}
}
