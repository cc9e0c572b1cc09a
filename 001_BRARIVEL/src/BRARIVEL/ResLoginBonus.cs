/*
 * Deserializes login-bonus data. STATUS tracks counts and the last and next date strings. MONTHLY
 * describes one month with ordinary day entries, an extra reward and a completion reward, and each
 * of these holds a container of CollectCount arrays. Parse maps it through LitJson, and
 * ApplyToLocal hands the result to the user data store.
 */
using LitJson;
using BRARIVEL.Net.Classes;



namespace BRARIVEL {
namespace Net {
	public class ResLoginbonus : ResponseBase
	{
		
		public Status STATUS { get; set; }

		public Monthly MONTHLY { get; set; }


        public ResLoginbonus () : base(){}

		#region ResponseBase

		public override void ApplyToLocal()
		{
            // Without user data the response is parsed but not applied, and no error is raised.
            if (BRARIVELApp.UserData != null)
            {
                BRARIVELApp.UserData.UpdateFrom(this);
            }
		}

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResLoginbonus>(json);
		}
		#endregion


		#region Class Define
		public class Status {
			public int COUNT { get; set; }
			public int COMPLETE_COUNT { get; set; }
			public int COLLECT { get; set; }
			public string LAST_DATE { get; set; }
			public string NEXT_DATE { get; set; }
		}

		public class Monthly {
			public int MONTH { get; set; }
			public string OPEN_DATA { get; set; }
			public string CLOSE_DATA { get; set; }
			public Normal[] NORMAL { get; set; }
			public Extra EXTRA { get; set; }
			public Complete COMPLETE { get; set; }
		}

		public class Icon {
			public int CLOSED { get; set; }
			public int OPENED { get; set; }
			public string CAPTION { get; set; }
		}

		public class Perform {
			public int ACTION { get; set; }
			public int ICON { get; set; }
		}

		/// <summary>
		/// Extra and Complete share ICON, CAPTION, ICON_PATH and CONTAINER; Complete adds only a
		/// COUNT.
		/// </summary>
		public class Extra {
			public int ICON { get; set; }
			public string CAPTION { get; set; }
			public string ICON_PATH { get; set; }
			public Container CONTAINER { get; set; }
		}

		public class Complete {
			public int COUNT { get; set; }
			public int ICON { get; set; }
			public string CAPTION { get; set; }
			public string ICON_PATH { get; set; }
			public Container CONTAINER { get; set; }
		}

		public class Normal {
			public int NO { get; set; }
			public Icon ICON { get; set; }
			public string ICON_PATH { get; set; }
			public Perform PERFORM { get; set; }
			public Container CONTAINER { get; set; }
		}
		
		/// <summary>
		/// This nested Container is the one that Extra, Complete and Normal use, because it takes
		/// precedence over any Container imported from the Classes namespace. Unlike the container
		/// in ResGacha, it also has a JUNK array.
		/// </summary>
		public class Container {
			public CollectCount[] ITEM { get; set; }
			public CollectCount[] MATERIAL { get; set; }
			public CollectCount[] DEMON { get; set; }
			public CollectCount[] DEMON_PARTS { get; set; }
			public CollectCount[] WEAPON { get; set; }
			public CollectCount[] JUNK { get; set; }
		}
		#endregion

	}
}}
