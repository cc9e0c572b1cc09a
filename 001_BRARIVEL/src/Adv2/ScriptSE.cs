/*
 * Plays a sound effect by ID, optionally looping, and can wait until its handle is gone; an ID of
 * 0 or less stops sound effects instead.
 */
using UnityEngine;

namespace Adv2
{
	//ＳＥの再生
	public class ScriptSE :ScriptBase
	{
		protected enum EState
		{
			eID,
			eWAIT,	//演出終了まで待つ
			eLOOP,	//ループを繰り返す
		}

		private GameObject				m_seHandle = null;

		public ScriptSE()
		{
		}

		public override void Init(string[] data, bool skip)
		{
			//定義ファイルに沿ったID
			int iSE				= GetInt(data,(int)EState.eID, -1);

			//終了待ち
			int iWait			= GetInt(data,(int)EState.eWAIT, -1);

			//ループ処理
			int iLoop			= GetInt(data,(int)EState.eLOOP, 0);

			if( 0 < iSE )
			{
				//発言の早送り、ダッシュ、スキップを行った際に音が鳴り響かないように再生しない
				if( skip || GameStateManager.Mission.IsSuspend )
				{
					IsEnd = true;
					return;
				}
				
				m_seHandle = Sound_Manager.SE.PlaySEIdx(iSE, (iLoop != 0), 0f);
				// Wait defaults to -1, so a one-shot sound is waited on unless 0 is given; a
				// looping sound never waits.
				if(iWait == 0 || iLoop != 0)
				{
					IsEnd = true;
				}
			}
			else
			{
				Sound_Manager.SE.Stop();
				IsEnd = true;
			}
		}

		protected override void Update (){
			if (null == m_seHandle) {
				End ();
			}
		}

		public override void Skip ()
		{
			End();
		}
	}
}
