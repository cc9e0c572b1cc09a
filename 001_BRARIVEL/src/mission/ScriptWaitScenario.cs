/*
 * Halts the mission script at a wait_scenario command whose progress is above MissionManager's
 * progress, which is 0 after Init; an empty field or 0 does nothing, and skip or IsWarpSkip
 * bypasses it.
 */
namespace Mission
{
	/// <summary>
	/// 
	/// </summary>
	public class ScriptWaitScenario : ScriptBase
	{
		/// <summary>
		/// 
		/// </summary>
		protected enum EParam
		{
			/// <summary>
			/// 進行状況.
			/// </summary>
			eProgress	= 0 ,

		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="data"></param>
		public override void Init( string[] data, bool skip )
		{
			if( 0 == data.Length ){
				End();
				return;
			}
			
			int progress = GetInt( data, (int)EParam.eProgress, 0);

			if (!skip && !GameStateManager.Mission.IsWarpSkip) {
				Manager.StopExec (progress);
			}

			End ();
		}
	}
}
