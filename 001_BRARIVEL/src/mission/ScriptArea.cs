namespace Mission
{
	/// <summary>
	/// エリア.
	/// </summary>
	public class ScriptArea : ScriptBase
	{
		/// <summary>
		/// 
		/// </summary>
		private enum EParam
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
			// With no argument, no area is changed.
			if( 0 == data.Length ){
				End();
				return;
			}
			
			int id = GetInt( data, (int)EParam.eAREAID, -1 );

			GameStateManager.Mission.UnlockArea( id );
			// Setting AreaID and NextAreaID together keeps later move_scene commands from flagging
			// an area move.
			GameStateManager.Mission.AreaID		= id;
			GameStateManager.Mission.NextAreaID	= id;

			End();
		}

	}
}
