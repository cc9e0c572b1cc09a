/*
 * Holds the server's execution-time block: an int MS and three MySQL timings as longs. Parse
 * deserializes it through LitJson, and nothing is applied locally.
 */
using LitJson;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のEXEC_TIME情報
	/// </summary>
	public class ResExecTime : ResponseBase
	{
		
		public int MS { get; set; }
		public long MYSQL_CONNECTION_TIME { get; set; }
		public long MYSQL_EXECUTE_TIME { get; set; }
		public long MYSQL_QUERY_TIME { get; set; }


        public ResExecTime() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResExecTime>( json );
		}
		#endregion

	}
}}
