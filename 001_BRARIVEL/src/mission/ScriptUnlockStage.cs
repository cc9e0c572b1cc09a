/*
 * Registers a stage for an unlock_stage command, then decides from the stage's location data
 * whether the following commands run skipped. Init stores the stage with its location name and
 * leaves the script running while CheckLocData loads that data, so MissionManager waits on IsEnd.
 */
using System.Collections;
using BRARIVEL;
using BRARIVEL.Net;

namespace Mission
{
	/// <summary>
	/// 
	/// </summary>
	public class ScriptUnlockStage : ScriptBase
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

			eLocName		,

			cNum,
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
			
			int id = GetInt( data, (int)EParam.eStageID, 0 );
			string locName = GetParam( data, (int)EParam.eLocName, string.Empty );
			
			Manager.AddStageInfo( id, locName );
            
			StartCoroutine (CheckLocData (locName));
		}
		
		private IEnumerator CheckLocData (string locName)
		{
			GameStateManager.Mission.PreCheckPoint = GameStateManager.Mission.CountCheckPoint;

			//　ロケーションデータを取得
            mission.StageLocData locData = null;
			yield return StartCoroutine (Adv2.AdvLocManager.GetLocDataFromFileName
			                             (locName, (mission.StageLocData data) => { locData = data; }));
			
			// Example: a CountCheckPoint of 2 and 3 checkpoints in the header give 5. Against
			// section NO 7, skip turns on and CountCheckPoint becomes 5; against NO 5, skip is set
			// off and the count stays 2.
			int checkPoint = locData.Header.m_checkPointNum + GameStateManager.Mission.CountCheckPoint;
			BRARIVEL.Net.Master.MstQuest.Section section = GameStateManager.Mission.GetCurMstSection ();
			if (null != section) {
				//チェックポイントがセクション番号に満たなければスキップする
				bool isSkip = checkPoint < section.NO;
				// This also clears a skip set by an earlier unlock_stage; when there is no current
				// section the flag is left as it was.
				Manager.SetSkip (isSkip);

				if (isSkip) {
					if (GameStateManager.Mission.NextAreaID != 0 && GameStateManager.Mission.AreaID != GameStateManager.Mission.NextAreaID) {
						GameStateManager.Mission.AreaID = GameStateManager.Mission.NextAreaID;
						GameStateManager.Mission.NextAreaID = 0;
					}
					GameStateManager.Mission.CountCheckPoint = checkPoint;
				}				
			}
			
			End ();
		}
		
		public static string GetLocName(string[] data)
		{
			if (2 > data.Length) {
				return string.Empty;
			}
			return ScriptBase.GetParam (data, (int)EParam.eLocName, string.Empty);
		}
	}
}
