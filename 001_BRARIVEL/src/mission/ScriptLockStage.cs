namespace Mission
{
	/// <summary>
	/// 
	/// </summary>
	public class ScriptLockStage : ScriptBase
	{
		/// <summary>
		/// 
		/// </summary>
		protected enum EParam
		{
			/// <summary>
			/// クエストストーンID.
			/// </summary>
			eStageID		= 0,

		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="data"></param>
		public override void Init( string[] data, bool skip )
		{
			// With no argument, no stage is removed.
			if( 0 == data.Length ){
				End();
				return;
			}
			
			// An empty stage ID falls back to 0.
			int id = GetInt( data, (int)EParam.eStageID, 0 );

			Manager.RemoveStageInfo( id );
			
			End();
		}
	}
}
