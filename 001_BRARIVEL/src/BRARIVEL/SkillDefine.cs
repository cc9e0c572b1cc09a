namespace BRARIVEL
{
	public static class SkillDefine
	{
		/// <summary>
		/// Element of a demon: the five elements are 1 to 5 and ALL_NULL, the slot after them,
		/// means none (DemonData.Elements).
		/// </summary>
		public enum eElements_Kind
		{
			ALL_NULL = 6,
		}
	}
}
