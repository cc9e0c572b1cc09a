namespace BRARIVEL.UI.Utility
{
	public static class TokumTypeResource
	{
		/// <summary>
		/// Location TYPE (Teito, Manshu) and quest TYPE (Weekly, ShuShuyou, YojinBukase) values.
		/// </summary>
		public static class TypeResource
		{
			public const int Teito = 101;
			public const int Manshu = 102;
			public const int Weekly = 201;
			public const int ShuShuyou = 301;
			public const int YojinBukase = 302;
		}
	}
}
