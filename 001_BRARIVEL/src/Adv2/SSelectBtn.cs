namespace Adv2
{
	/// <summary>
	/// One choice button of the talk window.
	/// </summary>
	[System.Serializable]
	public class SSelectBtn
	{
		public UIButton m_btn;
		public CommonTalkLab m_lab2;
	}
}
