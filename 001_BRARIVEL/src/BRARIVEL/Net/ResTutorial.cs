/*
 * Holds tutorial clear counts per CN. GetClearCount goes through GetDataFromCN and maps an unknown
 * CN to 0.
 */
using System;
using System.Collections.Generic;
using LitJson;

using Define = BRARIVEL.Net.NetSysDefine;

namespace BRARIVEL.Net
{
	public class ResTutorial : ResponseBase {

		public class List
		{
			public List() {}
			public int CN { get; set; }
			public int CLEAR_COUNT { get; set; }
		}

		public List[] LIST { get; set; }

		/// <summary>パース。自身を返す</summary>
		public override ResponseBase Parse(JsonReader json) { 
			return JsonMapper.ToObject<ResTutorial>(json);
		}

		public int GetClearCount(int cn) {
			List l = GetDataFromCN(cn);
			if (l == null) {
				// A tutorial with no entry reads as cleared 0 times.
				return 0;
			}
			return l.CLEAR_COUNT;
		}

		public List GetDataFromCN(int cn) {
			// LIST must be set, because Array.Find throws ArgumentNullException on null. Otherwise
			// the first match, or null, is returned.
			List l = Array.Find(LIST, i=>i.CN == cn);
			if (l == null) { return null; }
			return l;
		}
	}
}
