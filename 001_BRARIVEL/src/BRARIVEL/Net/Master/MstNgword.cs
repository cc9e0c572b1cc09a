namespace BRARIVEL.Net.Master
{
	using System.Globalization;

	/// <summary>
	/// Words not allowed in names and messages.
	/// </summary>
	public class MstNgword : MasterDataMember
	{
		public string VER { get; set; }

		public MstNgword.List[] LIST { get; set; }

		/// <summary>
		/// True when text contains a listed word, ignoring case, width and hiragana against katakana.
		/// </summary>
		public bool IsNgword(string text)
		{
			if (this.LIST == null) {
				return false;
			}
			CompareInfo compareInfo = CultureInfo.CurrentCulture.CompareInfo;
			foreach (MstNgword.List ngword in this.LIST) {
				if (compareInfo.IndexOf(text, ngword.WORD, CompareOptions.IgnoreKanaType | CompareOptions.IgnoreWidth | CompareOptions.IgnoreCase) >= 0) {
					return true;
				}
			}
			return false;
		}

		public class List
		{
			public string WORD { get; set; }
		}
	}
}
