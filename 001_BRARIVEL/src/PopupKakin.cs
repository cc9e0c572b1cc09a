/*
 * A yes/no confirmation popup that also shows the two currency amounts passed in Params.
 */
using UnityEngine;

public class PopupKakin : PopupYN {

	public struct Params
	{
		public int		before;			// セフィラ残高
		public int		after;			// セフィラ消費
	}

	/// <summary>
	/// ポップアップ初期化
	/// </summary>
	public void Init(Params para, string mes, System.Action yes, System.Action no = null)
	{
		// The base PopupYN setup runs first, and the two amount labels are filled after it.
		Init(mes, yes, no, false);
		this.GetScript<UILabel>("Lab_sefira_before").text = para.before.ToString();
		this.GetScript<UILabel>("Lab_sefira_after").text = para.after.ToString();
	}
}
