/*
 * Carries war records as CN/VALUE pairs. GetRecodeDataFromCN finds one by CN, and GetRecodeValue
 * turns a missing list or a missing CN into 0. ApplyToLocal forwards the object to UserData when
 * it exists.
 */
using System;
using LitJson;

using Define = BRARIVEL.Net.NetSysDefine;

namespace BRARIVEL.Net
{
public class ResHistory : ResponseBase {

	public class WarRecord
	{
		public WarRecord() {}

		public int CN { get; set; }
		public int VALUE { get; set; }
	}

	public WarRecord[] WAR_RECORD { get; set; }

	/**
		<summary>パース。自身を返す</summary>
	**/
	public override ResponseBase Parse(JsonReader json) { 
		return JsonMapper.ToObject<ResHistory>(json);
	}

	// 取得できなかったとき、値が存在しない場合、nullを返すので注意.
	public WarRecord GetRecodeDataFromCN(int cn) {
		if(WAR_RECORD == null) return null;
		// Array.Find returns the first match, so when CNs are duplicated only the earliest entry
		// counts.
		WarRecord r = Array.Find(WAR_RECORD, i => i.CN == cn);
		if(r == null) return null;
		return r;
	}

	public int GetRecodeValue(int cn) {
		WarRecord r = GetRecodeDataFromCN(cn);
		if (r == null) {
			// A missing record and a stored VALUE of 0 both read as 0.
			return 0;
		}
		return r.VALUE;
	}

	public override void ApplyToLocal() {
		if (BRARIVELApp.UserData != null) BRARIVELApp.UserData.UpdateFrom(this);

		return;
	}


}

}
