using LitJson;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// Gift box section; LIMIT and COUNT are separate values, so COUNT can be compared against
	/// LIMIT.
	/// </summary>
	public class ResPresent : ResponseBase
	{
		
		/// <summary>
		/// プレゼント受取り上限
		/// </summary>
		public int LIMIT { get; set; }

		/// <summary>
		/// プレゼント総数
		/// </summary>
		public int COUNT { get; set; }

		/// <summary>
		/// プレゼント情報配列
		/// </summary>
		public PresentData[] LIST { get; set; }


        public ResPresent () : base(){}

		#region ResponseBase

		/// <summary>
		/// Gifts are merged into UserData; nothing happens when UserData is null.
		/// </summary>
		public override void ApplyToLocal()
		{
            if (BRARIVELApp.UserData != null)
            {
                BRARIVELApp.UserData.UpdateFrom(this);
            }
		}

		/// <summary>
		/// The returned object is new; this instance only serves as a parser.
		/// </summary>
		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResPresent>(json);
		}
		
		#endregion

		#region Class Define

		public class PresentData
		{
			/// <summary>
			/// プレゼントID
			/// </summary>
			public int ID { get; set; }

			/// <summary>
			/// アイコンID
			/// </summary>
			public int ICON { get; set; }

			/// <summary>
			/// タイトル
			/// </summary>
			public string TITLE { get; set; }

			/// <summary>
			/// メッセージ
			/// </summary>
			public string MESSAGE { get; set; }

			/// <summary>
			/// 受取り期限
			/// </summary>
			public string PRESENT_DATE { get; set; }

			/// <summary>
			/// プレゼント情報
			/// </summary>
			public PresentContainer CONTAINER { get; set; }
		}

		/// <summary>
		/// Any of these arrays can be absent, and absent ones stay null after mapping.
		/// </summary>
		public class PresentContainer
		{
			/// <summary>
			/// 道具
			/// </summary>
			public PresentContainerData[] ITEM { get; set; }

			/// <summary>
			/// 素材
			/// </summary>
			public PresentContainerData[] MATERIAL { get; set; }

			/// <summary>
			/// 下級悪魔
			/// </summary>
			public PresentContainerData[] DEMON { get; set; }

			/// <summary>
			/// デーモンパーツ
			/// </summary>
			public PresentContainerData[] DEMON_PARTS { get; set; }

			/// <summary>
			/// 武器
			/// </summary>
			public PresentContainerData[] WEAPON { get; set; }

			/// <summary>
			/// クリアフラグ
			/// </summary>
			public PresentContainerData[] JUNK { get; set; }
		}
		
		/// <summary>
		/// CN is read together with its category array in the container; the same CN can mean
		/// different things in ITEM and WEAPON.
		/// </summary>
		public class PresentContainerData
		{
			/// <summary>
			/// 道具CN
			/// </summary>
			public int CN { get; set; }

			/// <summary>
			/// プレゼント個数
			/// </summary>
			public int COUNT { get; set; }
		}
	}

	#endregion


}}
