using LitJson;
using BRARIVEL.Net.Classes;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のINDEP_ACHIEVE情報
	/// </summary>
	public class ResIndepAchieve : ResponseBase
	{
		
		public List[] LIST { get; set; }


        public ResIndepAchieve() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResIndepAchieve>( json );
		}
		#endregion


		#region Class Define
		/// <summary>
		/// Container comes from BRARIVEL.Net.Classes, not from a nested type.
		/// </summary>
		public class List
        {
			public string MESSAGE { get; set; }
			public Container CONTAINER { get; set; }
		}

		#endregion

	}
}}
