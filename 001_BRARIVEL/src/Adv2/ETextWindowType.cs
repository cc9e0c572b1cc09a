namespace Adv2
{
	/// <summary>
	/// Index into AdvTalkWindow.m_textWindowArray and TalkWindow.m_textWindowArray.
	/// </summary>
	public enum ETextWindowType
	{
		eNone = -1,
		eTalk,
		eCall,
		eCaption,
		eTogaki,
		eJimaku,
		eJimakuLong,
	}
}
