namespace Sys
{
	/// <summary>
	/// Index into Live2DCharaModel.m_asFaceMotionFiles; scripts give other indices as numbers.
	/// </summary>
	public enum EEmotion
	{
		eWait = 0,
	}
}
