/*
 * Describes popups, either parsed from a server reply or built locally through the Info
 * constructors. ApplyToLocal queues every Info on NetworkManager in LIST order.
 */
using System;
using LitJson;

using Define = BRARIVEL.Net.NetSysDefine;

namespace BRARIVEL.Net
{
public class ResPopup : ResponseBase {
	public class Button 
	{
		public Button() {}
		/// <summary>
		/// The action enum is stored as its int value, and URL defaults to an empty string.
		/// </summary>
		public Button(string name, Define.ClosingAction act, string url = "") {
			// Action ClosingAction でアクションに対応していることとする
			NAME = name;
			ACTION = (int)act;
			URL = url;
		}
		public string NAME		{ get; set; } // 文言が空文字だった場合 defaultの文言がはいる
		public string URL		{ get; set; }
		public int ACTION		{ get; set; } // 今の所 0 = 閉じる
	}
	
	public class Info
	{
		public Info() {}

		/// <summary>
		/// Builds a one-button popup with TYPE and ICON 0. The label follows the action: RETRY
		/// gives the reconnect text, TITLE gives the title text, and any other action gives the
		/// close text. TIMING and ERROR_CD keep their defaults.
		/// </summary>
		public Info(string title, string message, Define.ClosingAction btnClosingAct) : this() {
			TYPE = 0;
			TITLE = title;
			MESSAGE = message;
			ICON = 0;
			BUTTON = new Button[1];
			BUTTON[0] = new Button();
			BUTTON[0].NAME = string.Empty;
			switch (btnClosingAct) {
			case Define.ClosingAction.RETRY:
				BUTTON[0].NAME = Localization.Get("NET_ERR_BUTTON_RECONNECT");
				break;
			case Define.ClosingAction.TITLE:
				BUTTON[0].NAME = Localization.Get("NET_ERR_BUTTON_TITLE");
				break;
			default:
				BUTTON[0].NAME = Localization.Get("NET_ERR_BUTTON_CLOSE");
				break;
			}
			BUTTON[0].ACTION = (int)btnClosingAct;
			BUTTON[0].URL = string.Empty;
		}

		/// <summary>
		/// Builds one button per action, in array order, using the same label choice. An empty
		/// array gives a popup with no buttons, and a null array throws at Length.
		/// </summary>
		public Info(string title, string message, Define.ClosingAction[] btnClosingAct) : this()
		{
			TYPE = 0;
			TITLE = title;
			MESSAGE = message;
			ICON = 0;
			BUTTON = new Button[btnClosingAct.Length];
			for (int i = 0; i < btnClosingAct.Length; i++) {
				BUTTON[i] = new Button();
				BUTTON[i].NAME = string.Empty;
				switch (btnClosingAct[i]) {
				case Define.ClosingAction.RETRY:
					BUTTON[i].NAME = Localization.Get("NET_ERR_BUTTON_RECONNECT");
					break;
				case Define.ClosingAction.TITLE:
					BUTTON[i].NAME = Localization.Get("NET_ERR_BUTTON_TITLE");
					break;
				default:
					BUTTON[i].NAME = Localization.Get("NET_ERR_BUTTON_CLOSE");
					break;
				}
				BUTTON[i].ACTION = (int)btnClosingAct[i];
				BUTTON[i].URL = string.Empty;
			}
		}

		/// <summary>
		/// This constructor does not chain to this() and sets only MESSAGE and BUTTON, so TITLE
		/// stays null and TYPE, ICON and TIMING stay 0. Calling it with no buttons gives an empty
		/// array.
		/// </summary>
		public Info(string message, params Button [] buttons)
		{
			MESSAGE = message;
			BUTTON = buttons;
		}

		public int TYPE			{ get; set; } // とりあえず0表示
		public int ICON			{ get; set; } // 0 = OKボタン
		public int TIMING		{ get; set; }
		public string TITLE		{ get; set; }
		public string MESSAGE	{ get; set; }
		public Button[] BUTTON	{ get; set; }
		public string ERROR_CD	{ get; set; }
	}

	public Info[] LIST { get; set; }

	public ResPopup() { }

	/**
		<summary>ポップアップを表示するよ</summary>
	**/
	public ResPopup(Info[] popups) { LIST = popups; }

	/**
		<summary>パース。自身を返す</summary>
	**/
	public override ResponseBase Parse(JsonReader json) { 
		return JsonMapper.ToObject<ResPopup>(json);
	}

	public override void ApplyToLocal() {
		// LIST must be non-null, because foreach over null throws before any popup is queued.
		foreach(Info i in LIST) {
			NetworkManager.EnqueuePopup(i);
		}
	} 
}

}
