/*
 * Changes scene for a move_scene command after updating the area and stage selection. The first
 * field names the target ESceneID, eHOME when empty, and the second the stage ID. A pending
 * IsWarpSkip forces eSTAGE and is cleared. Under skip the state updates still happen, but no scene
 * change is made.
 */
using System;
using BRARIVEL;

namespace Mission
{
	/// <summary>
	/// 
	/// </summary>
	public class ScriptMoveScene : ScriptBase 
	{
		/// <summary>
		/// シーン種別.
		/// </summary>
		protected enum ESceneType
		{
			eAreaMap,

			eStage,

			eHome,

		}
		
		/// <summary>
		/// 
		/// </summary>
		protected enum EParam
		{
			/// <summary>
			/// 遷移先シーンID.
			/// </summary>
			eDstScene	= 0,

			eStageID,

		}

		/// <summary>
		/// シーンID.
		/// </summary>
		private ESceneID	m_sceneID;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="data"></param>
		public override void Init(string[] data, bool skip)
		{
			if( 0 == data.Length ){
				End();
				return;
			}
		
			string strSceneName = GetParam( data, (int)EParam.eDstScene, ESceneID.eHOME.ToString() );
			m_sceneID = (ESceneID)Enum.Parse( typeof(ESceneID), strSceneName );

			int id = GetInt (data, (int)EParam.eStageID, -1);

			if(GameStateManager.Mission.IsWarpSkip){
				m_sceneID	= ESceneID.eSTAGE;
				GameStateManager.Mission.IsWarpSkip	= false;
			}

			// ミッションによる遷移の場合、ここでAreaIDを設定してからマップ生成へ
			if (m_sceneID == ESceneID.eSTAGE) {
				// Example: "eSTAGE,5" with NextAreaID 3 sets AreaID to 3 and SelectStage to 5;
				// when NextAreaID is 0, the current AreaID is kept.
				if (GameStateManager.Mission.NextAreaID != 0) {
					GameStateManager.Mission.AreaID = GameStateManager.Mission.NextAreaID;
				}
				GameStateManager.Mission.SelectStage = id;
			} 
			// 今ミッションで触ってるとこじゃないので(-1,-1)が来てしまうのでAreaMap遷移時はしない
			else if (m_sceneID == ESceneID.eAREAMAP) {
				// IsAreaMove is set only when the area really changes.
				if (GameStateManager.Mission.NextAreaID != 0 && GameStateManager.Mission.AreaID != GameStateManager.Mission.NextAreaID) {
					GameStateManager.Mission.AreaID = GameStateManager.Mission.NextAreaID;
					GameStateManager.Mission.IsAreaMove = true;
				}
			}

            if(!skip){
			    Scenes.Change( m_sceneID );
			}

			End();
		}
	}
}
