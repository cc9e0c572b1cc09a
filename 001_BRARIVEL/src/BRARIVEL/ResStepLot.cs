/*
 * LitJson maps a step-up lot response onto PROGRESS. ContainsProgressID answers false when the
 * response carried no PROGRESS array.
 */
using LitJson;

namespace BRARIVEL { 
namespace Net {
	/// <summary>
	/// ステップアップガチャの進行状況 (引いたステップの進行ID)
	/// </summary>
	public class ResStepLot : ResponseBase
	{
		public int[] PROGRESS { get; set; }

		public ResStepLot() : base(){}

		public override ResponseBase Parse( JsonReader json )
		{
			return JsonMapper.ToObject<ResStepLot>( json );
		}

		public bool ContainsProgressID( int progressID )
		{
			return PROGRESS != null && System.Array.IndexOf( PROGRESS, progressID ) >= 0;
		}
	}
}}
