/*
 * Carries the base asset and API server URLs plus the Photon ID and VER. ApplyToLocal hands the
 * object straight to BRARIVELNetwork.UpdateFrom, with no null guard on app data as other responses
 * have.
 */
using LitJson;

using Define = BRARIVEL.Net.NetSysDefine;
//=============================================================================
/**
	<pre>
	Webサーバ　→　アセットサーバのURL通知

	Baseになるすべてのアセットサーバ　URLが含まれます

	Photonのデータはこのレスポンスに含ませていいと言われた
	同じフォーマットならURLはこれも含めていい、という話
	
	客先開発者用 BRARIVELWebAPI.pdf
	</pre>
**/

namespace BRARIVEL.Net
{
	public class ResPath : ResponseBase {

		public class Photon
		{
			public Photon() {}
			public string ID		{ get; set; }
			public string VER		{ get; set; }
		}
		
		public string ASSET		{ get; set; }
		public string API		{ get; set; }
		public Photon PHOTON	{ get; set; }

		public ResPath() { }
		
		public override void ApplyToLocal() {
			// Called unconditionally; there is no check on ASSET, API or PHOTON being present.
			BRARIVELNetwork.UpdateFrom(this);
		}

		/// <summary>パース。自身を返す</summary>
		public override ResponseBase Parse(JsonReader json) { 
			return JsonMapper.ToObject<ResPath>(json);
		}
	}

}
