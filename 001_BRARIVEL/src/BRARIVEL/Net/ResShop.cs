/*
 * Lists shop stock per CN with the last purchase and supplement times kept as strings.
 * GetDataFromCN returns the first entry with a matching CN.
 */
using System;
using System.Collections.Generic;
using LitJson;

using Define = BRARIVEL.Net.NetSysDefine;

//=============================================================================
/**
	<pre>
	店（ショップ）データ
	ネットワークコマンドの送信IDは、APIにて決められています。
	詳細展開されるデータについては、APIでは決められていないので
	後でちゃんと確認する必要があります。

	客先開発者用 BRARIVELWebAPI.pdf
	</pre>
**/

namespace BRARIVEL.Net
{
public class ResShop : ResponseBase {

	public class List
	{
		public List() {}

		public int CN { get; set; }
		public int STOCK { get; set; }
		public string PURCHASE_LAST { get; set; }
		public string SUPPLEMENT_LAST { get; set; }
	}

	public List[] LIST { get; set; }

	/**
		<summary>パース。自身を返す</summary>
	**/
	public override ResponseBase Parse(JsonReader json) { 
		return JsonMapper.ToObject<ResShop>(json);
	}

	public List GetDataFromCN(int cn) {
		// LIST must be set, because Array.Find throws ArgumentNullException on a null array. If no
		// CN matches, the result is null.
		List l = Array.Find(LIST, a => a.CN == cn);
		return l;
	}
}

}
