/*
 * Deserializes the gacha block. SUSPEND holds a gacha CN, a step number and a container of counts
 * per category, and CollectCount comes from the imported Classes namespace.
 */
using LitJson;
using BRARIVEL.Net.Classes;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// 応答のGACHA情報
	/// </summary>
	public class ResGacha : ResponseBase
	{
		
		public Suspend SUSPEND { get; set; }


        public ResGacha() : base(){}

		#region ResponseBase

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResGacha>( json );
		}
		#endregion


		#region Class Define
		public class Suspend
        {
			public int GACHA_CN { get; set; }
			public int STEP_NO { get; set; }
			public Container CONTAINER { get; set; }
		}

		/// <summary>
		/// This nested Container is the type that Suspend.CONTAINER resolves to, because a nested
		/// type takes precedence over a Container imported through using.
		/// </summary>
		public class Container
        {
			public CollectCount[] ITEM { get; set; }
			public CollectCount[] MATERIAL { get; set; }
			public CollectCount[] DEMON { get; set; }
			public CollectCount[] DEMON_PARTS { get; set; }
			public CollectCount[] WEAPON { get; set; }
		}

		#endregion

	}
}}
