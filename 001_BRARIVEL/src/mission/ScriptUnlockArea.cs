namespace Mission
{
	/// <summary>
	/// エリア
	/// </summary>
	public class ScriptUnlockArea : ScriptBase
	{
		/// <summary>
		/// 
		/// </summary>
		protected enum EParam
		{
			/// <summary>
			/// 対象ID.
			/// </summary>
			eAREAID		= 0,

		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="data"></param>
		public override void Init( string[] data, bool skip )
		{
			// With no argument, no area is unlocked.
			if( 0 == data.Length ){
				End();
				return;
			}
			
			int id = GetInt( data, (int)EParam.eAREAID, -1 );

			GameStateManager.Mission.UnlockArea( id );
			//エリアマップには残っているかもしれないので、NextAreaIDで流す
			GameStateManager.Mission.NextAreaID = id;
			
			End();
		}

	}
}
