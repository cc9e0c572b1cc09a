/*
 * Holds the user profile: ID, name, codes, status with AP and PvP data, account lock, battle life,
 * war records, benediction and events. ApplyToLocal registers a nonzero ID with the user account
 * and as the OneSignal tag "UserID", then updates UserData when it exists. IsError reports an
 * error only when ACCOUNT_LOCK is present and its TYPE is INFINITY or LIMIT.
 */
using System;
using LitJson;

using Define = BRARIVEL.Net.NetSysDefine;

namespace BRARIVEL.Net
{
	//=============================================================================
	/**
	<pre>
	ユーザ基本ステータスデータ
	客先開発者用 BRARIVELWebAPI.pdf
	</pre>
	**/

	public class ResUser : ResponseBase {

		public class Status
		{
			public Status() {}
			
			public AP AP					{ get; set; }
			public int RANK					{ get; set; }
			public int RANK_EXP				{ get; set; }
			public string ONE_WORD			{ get; set; }
			public string LAST_LOGIN		{ get; set; } // DateTime.Parse
			public string LAST_ACCESS		{ get; set; } // DateTime.Parse
			public int TACTICS_RANK			{ get; set; }
			public int TACTIC_EXP			{ get; set; }
			public int ACCOUNT				{ get; set; }
			public PVP PVP					{ get; set; }
		}
		
		public class LockInfo
		{
			public LockInfo() {}
			public int TYPE			{ get; set; }
			public string EXPIRE	{ get; set; }
		}

		public class Battle
		{
			public Battle() {}
			
			public int LIFE			{ get; set; }
		}
		
		public class WarRecord
		{
			public WarRecord() {}
			
			public int CN			{ get; set; }
			public int VALUE		{ get; set; }
		}
		
		public class Benediction
		{
			public Benediction() {}
			
			public int CN			{ get; set; }
			public int REMAIN		{ get; set; }
		}

		public class AP
		{
			public AP() {}

			/// <summary>
			/// NOW and MAX are AP amounts. RECV_ITV and RECV_VAL are ints, and the RECV_ times stay
			/// raw strings.
			/// </summary>
			public int NOW			{ get; set; }
			public int MAX			{ get; set; }
			public string RECV_LAST		{ get; set; }
			public string RECV_NEXT		{ get; set; }
			public int RECV_ITV		{ get; set; }
			public int RECV_VAL		{ get; set; }
			public string RECV_MAX	{ get; set; }
		}

		public class PVP
		{
			public PVP() { }
			public string ESCAPE_LAST	{ get; set; }
		}

		public class Event
		{
			public Event() {}
			public int CN			{ get; set; }
			public int ENTRY		{ get; set; }
			public int PROLOGUE		{ get; set; }
			public int EPILOGUE		{ get; set; }
		}
		
		public int ID			{ get; set; }
		public string NAME		{ get; set; }
		public string INV_CODE	{ get; set; }
		public string TRS_CODE	{ get; set; }
		
		public Status STATUS				{ get; set; }
		public LockInfo ACCOUNT_LOCK		{ get; set; }
		public Battle BATTLE				{ get; set; }
		public WarRecord[] WAR_RECORD		{ get; set; }
		/// <summary>
		/// Here BENEDICTION is a single object with CN and REMAIN, while ResQuest.Suspend sends
		/// BENEDICTION as an int array.
		/// </summary>
		public Benediction BENEDICTION		{ get; set; }
		
		public Event[] EVENT				{ get; set; }
		
		public ResUser() { }
		
		public override void ApplyToLocal() {
			// When the reply has no ID, the property stays at its default of 0, so the account and
			// tag updates are skipped.
			if (ID != 0) {
				BRARIVELNetwork.UserAccount.ApplyUserID(ID);
				// The tag value is the decimal text of the ID, so 12345 becomes "12345".
				OneSignal.SendTag("UserID", ID.ToString());
			}
			
			if (BRARIVELApp.UserData != null) BRARIVELApp.UserData.UpdateFrom(this);
		}

		/// <summary>
		/// <para>・エラーじゃなければFalseを返します。</para>
		/// <para>・エラーならTrueを返します。</para>
		/// </summary>
		public override bool IsError() {
			// A reply with no lock object is never an error.
			if (ACCOUNT_LOCK == null) {
				return false;
			}
			// Any other TYPE, including values with no enum member, is not treated as an error.
			switch ((Define.AccountLock)ACCOUNT_LOCK.TYPE) {
			case Define.AccountLock.INFINITY:
				return true;
			case Define.AccountLock.LIMIT:
				return true;
			default:
				return false;
			}
		}

		/// <summary>パース。自身を返す</summary>
		public override ResponseBase Parse(JsonReader json) { 
			return JsonMapper.ToObject<ResUser>(json);
		}
	}

}
