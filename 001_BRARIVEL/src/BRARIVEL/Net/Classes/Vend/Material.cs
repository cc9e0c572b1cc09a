namespace BRARIVEL.Net.Classes.Vend
{
	/// <summary>
	/// Material.
	/// </summary>
	public class Material
	{
		/// <summary>
		/// Refers to a material object by its long ID.
		/// </summary>
		public Material() {}
		
		/// <summary>
		/// Offline.ReqGetIndependentの返り値 DMS.Net.Classes.Indep.Drop.MATERIALに参照
		/// </summary>
		public long ID { get; set; }
	}
}
