/*
 * Plays the dive image sequence from a start state to an end state and waits on a coroutine until
 * it stops. It deletes the sequence instead when the on/off value is 0 or less.
 */
using UnityEngine;
using System.Collections;

namespace Adv2
{
	/// <summary>
	/// ダイビング画像演出.
	/// </summary>
	public class ScriptDiveMovie : ScriptBase
	{
		//=================================================================================
		// enum
		//=================================================================================
		protected enum EParam
		{
			eOnOff,		//オンオフ
			eStart,		//開始
			eEnd,		//終了
		}
		
		//=================================================================================
		// 公開関数
		//=================================================================================
		public override void Init(string[] data, bool skip)
		{
			int iOnOff	= GetInt(data, (int)EParam.eOnOff,  1);
			int iStart	= GetInt(data, (int)EParam.eStart,  0 );
			int iEnd	= GetInt(data, (int)EParam.eEnd,	4 );

			// Suspend jumps straight to the end state; otherwise a start past the end raises the
			// end, so 5,3 plays from 5 to 5.
			if(	GameStateManager.Mission.IsSuspend )
			{
				iStart = iEnd;
			}
			else if( iStart > iEnd )
			{
				iEnd = iStart;
			}

			AdvDiveMovieCtrl.EState eStart	= (AdvDiveMovieCtrl.EState)iStart;
			AdvDiveMovieCtrl.EState eEnd	= (AdvDiveMovieCtrl.EState)iEnd;

			//再生
			if( 0 < iOnOff )
			{
				// When PlayDiveMovie reports failure, the command falls through to End.
				if( Manager.PlayDiveMovie( eStart, eEnd ) )
				{
					StartCoroutine(Exec());
					return;
				}
			//削除
			}else{
				//生成済みのものを削除
				Manager.DeleteDiveMovie();
			}

			End();
		}

		//再生中待機
		private IEnumerator Exec()
		{
			while(Manager.IsPlayDiveMovie())
			{
				yield return null;
			}
			End();
		}
	}
}
