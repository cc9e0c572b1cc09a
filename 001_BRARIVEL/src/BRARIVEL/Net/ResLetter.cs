/*
 * Holds a page of letters with LIMIT, COUNT and NR from the server. CloseLetterCount counts the
 * unread ones, and ApplyToLocal forwards the object to UserData when it exists.
 */
using LitJson;

using Define = BRARIVEL.Net.NetSysDefine;

namespace BRARIVEL.Net
{
public class ResLetter : ResponseBase {

	public class LetterData
	{
		public LetterData() {}

		public int ID { get; set; }
		public string TITLE { get; set; }
		public string MESSAGE { get; set; }
		public int OPENED { get; set; }
		public Send SEND { get; set; }
	}

	public class Send
	{
		public Send() {}
		public string DATE { get; set; }
		public int USER_ID { get; set; }
		public string USER_NAME { get; set; }
	}

	public int LIMIT { get; set; }
	public int COUNT { get; set; }
	public LetterData[] LIST { get; set; }
	
	public int NR { get; set; }
	
	/**
		<summary>パース。自身を返す</summary>
	**/
	public override ResponseBase Parse(JsonReader json) { 
		return JsonMapper.ToObject<ResLetter>(json);
	}

	/**
		<summary>未読件数を調べるよ</summary>
	**/
	public int CloseLetterCount() {
		int count = 0;
		// LIST must be set, because foreach over a null array throws NullReferenceException.
		foreach(LetterData data in LIST) {
			// Any OPENED value other than 1 counts as unread. For OPENED values 1, 0 and 2 the
			// count is 2.
			if(data.OPENED != 1) count++; // 未開封
		}
		
		return count;
	}

	public override void ApplyToLocal() {
		if (BRARIVELApp.UserData != null) BRARIVELApp.UserData.UpdateFrom(this);

		return;
	}

}

}
