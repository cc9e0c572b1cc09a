/*
 * Wraps the common status block of an API reply: LitJson maps STATUS, SEQ and ERROR_CODE onto a
 * new ResApi, and IsError treats any STATUS other than APIState.SUCCESS as an error and logs a
 * warning.
 */
using LitJson;
using BradeRel.Unity;

using Define = BRARIVEL.Net.NetSysDefine;

namespace BRARIVEL.Net
{
	//=============================================================================
	/**
	<pre>
	Status
	成否
		0 = 成功
		-1 = 処理エラー（ProcessErrored）
		-2 = サーバエラー

	Seqed
	Webサーバにて発行

	errorCode
	エラーコード
	</pre>
	**/

	public class ResApi : ResponseBase {

		public int  STATUS { get; set; }
		public long SEQ { get; set; }
		public string  ERROR_CODE { get; set; }       // apiベースにあるerror_list内を見る

		public ResApi() { }

		/// <summary>
		/// <para>・エラーじゃなければFalseを返します。</para>
		/// <para>・エラーならTrueを返します。</para>
		/// </summary>
		public override bool IsError() {
			// STATUS is cast to APIState only for the switch and the log text. A value with no
			// enum member still falls to default and counts as an error.
			switch ((Define.APIState)STATUS) {
			case Define.APIState.SUCCESS:				// 0 = 成功
				CSDebug.Log("[ResApi] status = " + (Define.APIState)STATUS);
				return false;
			default:
				CSDebug.LogWarning("[ResApi] Error!  status = " + (Define.APIState)STATUS);
				return true;
			}
		}

		/// <summary>
		/// パース。自身を返す
		/// </summary>
		public override ResponseBase Parse(JsonReader json) { 
			return JsonMapper.ToObject<ResApi>(json);
		}
	}
}
