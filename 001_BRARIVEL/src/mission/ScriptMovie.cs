/*
 * Opens the movie scene for a movie command and halts the mission script until that scene calls
 * MissionManager.Resum; nothing happens under skip or a pending IsWarpSkip.
 */
using BRARIVEL;

namespace Mission
{
	/// <summary>
	/// ムービー.
	/// </summary>
	public class ScriptMovie : ScriptBase
	{
		/// <summary>
		/// 
		/// </summary>
		protected enum EParam
		{
			/// <summary>
			/// ムービーID.
			/// </summary>
			eID	= 0,

		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="data"></param>
		public override void Init( string[] data, bool skip )
		{
			if (!skip) {
				if (!GameStateManager.Mission.IsWarpSkip) {
                    int id = GetInt(data, (int)EParam.eID, -1);

					// 0はストーリー上のムービー。一時停止中じゃない時にストーリーを見せる(再開時に見せようとするのを防ぐ)
					if(id != 0 || 
						!GameStateManager.Mission.IsSuspend || 
						GameStateManager.Mission.IndexMstSection == 0
						){

						System.Collections.Hashtable	scnDat	= new System.Collections.Hashtable ();

						scnDat.Add ("movie_id", id);
						Scenes.Change (ESceneID.eMISSION_MOVIE, scnDat);
						// StopExec(1) halts NextCommand after this line, because m_progress is 0.
						Manager.StopExec (1);
					}
				}
			}

			End ();
		}
	}
}
