/*
 * Reports server mode and server time. IsError only logs MODE and always returns false, so no mode
 * stops processing here. ApplyToLocal passes TIME to NetworkManager.
 */
using LitJson;
using BradeRel.Unity;

using Define = BRARIVEL.Net.NetSysDefine;
//=============================================================================
/**
	<pre>
	サーバの状態

	サーバの状態を示すレスポンスステータス。
		 0	通常
		 1	近日中にメンテナンスするよ
		 2	メンテナンス中（ApiControllerで処理済み）
		 3	緊急メンテナンス中（ApiControllerで処理済み）

	サーバタイム
		サーバタイムが取れる　必ず取れる必要はない

	客先開発者用 BRARIVELWebAPI.pdf
	</pre>
**/

namespace BRARIVEL.Net
{
	public class ResServer : ResponseBase {

		public int    MODE { get; set; }    // サーバの状態
		public string TIME { get; set; }    // サーバータイム
		public string TYPE { get; set; }

		public ResServer() { }
		
		public override void ApplyToLocal() {
			// TIME is passed exactly as received, including when the server leaves it out.
			NetworkManager.SharedInstance.UpdateTime(TIME);
		}
		
		public override bool IsError() {
			CSDebug.Log("ServerMode: " + MODE);
			return false;
		}

		/// <summary>パース。自身を返す</summary>
		public override ResponseBase Parse(JsonReader json) { 
			return JsonMapper.ToObject<ResServer>(json);
		}
	}
}
