/*
 * Opens the warp gate scene in TAP mode when NextAreaID's master location has TYPE 102, and in
 * MISSION mode otherwise, including when no location is found. The script ends at once without
 * StopExec, so the lines after it keep running; skip or IsWarpSkip bypasses it.
 */
using BRARIVEL;

namespace Mission
{
	/// <summary>
	/// ワープ先候補シーン決め.
	/// </summary>
	public class ScriptWarp : ScriptBase
	{
		public override void Init( string[] data, bool skip )
		{
			if (!skip && !GameStateManager.Mission.IsWarpSkip) {
				//次のエリアのロケーションを見て、タップ遷移ワープかどうかを判断する
				BRARIVEL.Net.Master.MstLocation mstLocation = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.LOCATION;
				BRARIVEL.Net.Master.MstLocation.List nextAreaLoc = mstLocation.GetListDataFromCN (GameStateManager.Mission.NextAreaID);
				Warp_Scene.EWarped warpeMode = (nextAreaLoc != null && nextAreaLoc.TYPE == 102) ? Warp_Scene.EWarped.TAP : Warp_Scene.EWarped.MISSION;

				System.Collections.Hashtable scnDat = new System.Collections.Hashtable ();
				scnDat.Add ("warped", warpeMode);
				Scenes.Change (ESceneID.eWARPGATE, scnDat);

			}
			End ();
		}
	}
}
