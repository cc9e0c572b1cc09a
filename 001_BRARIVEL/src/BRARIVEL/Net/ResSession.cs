/*
 * Carries the session ID, counter and status. IsError accepts only SUCCESS and RESET. On
 * acceptance ApplyToLocal hands this object to NetworkManager, and on error OnError passes null
 * instead.
 */
using LitJson;
using BradeRel.Unity;

using Define = BRARIVEL.Net.NetSysDefine;

//=============================================================================
/**
	<pre>
	セッション制御

	認証失敗（3）とセッションダブル（5）と言われる、再起別系統から通信があったりして
	突然、利用しているセッションIDが使えなくなるエラーを制御するためのものです。

	認証失敗、セッションダブル、カウンタエラーの場合、エラーレスポンスがかえってくるので、
	処理をかぶせる場所では優先度の低い場所に足首。（例：ResponseActionDefaultに足する程度）

	客先開発者用 BRARIVELWebAPI.pdf
	</pre>
**/

namespace BRARIVEL.Net
{
	public class ResSession : ResponseBase {
		
		public int ID		{ get; set; }
		public int COUNTER	{ get; set; }
		public int STATUS	{ get; set; }	// 状態
		
		public ResSession() { }
		
		public override void ApplyToLocal() {
			NetworkManager.SharedInstance.ApplySessionFromServer(this);
		}

		public override bool IsError() {
			// Case order inside the switch does not matter. Any status not listed, including
			// values with no enum member, reaches default and is an error, the same as
			// COUNTER_ERROR and ERROR.
			switch((Define.SessionState)STATUS) {
			default:
				return true;
			case Define.SessionState.SUCCESS:
			case Define.SessionState.RESET:
				break;
			case Define.SessionState.COUNTER_ERROR:
			case Define.SessionState.ERROR:
				return true;
			}
			return false;
		}

		public override void OnError() {
			// Null is passed here in place of the failed response.
			NetworkManager.SharedInstance.ApplySessionFromServer(null);
		}

		/**
			<summary>パース。自身を返す</summary>
		**/
		public override ResponseBase Parse(JsonReader json) { 
			return JsonMapper.ToObject<ResSession>(json);
		}
	}

}
