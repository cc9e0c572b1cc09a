/*
 * Carries the debug block of a server response, a trace and a message, which Parse fills through
 * LitJson.
 */
using LitJson;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のDBG情報
	/// </summary>
	public class ResDbg : ResponseBase
	{
		
		public string TRACE { get; set; }
		public string MESSAGE { get; set; }


        public ResDbg() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResDbg>( json );
		}
		#endregion

	}
}}
