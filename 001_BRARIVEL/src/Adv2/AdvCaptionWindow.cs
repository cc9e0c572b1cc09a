/*
 * Positions caption text: the label group moves up as lines are added, and each line shifts left
 * by its text length.
 */
using UnityEngine;

namespace Adv2
{
	public class AdvCaptionWindow : AdvTextWindow
	{
		private static readonly float cPosLabelSetY = -20f;

		private static readonly float cOffsetLabelSetY = 40f;

		public override void SetPositionLabelSet(int lineNum)
		{
			if (!(m_objLabelSet == null) && lineNum > 0 && lineNum <= m_labTalk2.Length)
			{
				float x = 0f;
				float z = 0f;
				float y = cPosLabelSetY + cOffsetLabelSetY * (float)(lineNum - 1);
				Vector3 localPosition = new Vector3(x, y, z);
				m_objLabelSet.transform.localPosition = localPosition;
			}
		}

		public override void SetPositionLabel(int index, int textNum)
		{
			if (!(m_objLabelSet == null))
			{
				GameObject gameObject = m_labTalk2[index].gameObject;
				Vector3 localPosition = gameObject.transform.localPosition;
				float num = 26 * textNum;
				localPosition.x = 0f - num;
				gameObject.transform.localPosition = localPosition;
			}
		}
	}
}
