namespace Mission
{
	/// <summary>
	/// 
	/// </summary>
	public class ScriptLockArea : ScriptBase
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
			// With no argument, nothing is locked.
			if( 0 == data.Length ){
				End();
				return;
			}
			
			int id = GetInt( data, (int)EParam.eAREAID, -1 );

			GameStateManager.Mission.LockArea( id );

			End();
		}

	}
}
