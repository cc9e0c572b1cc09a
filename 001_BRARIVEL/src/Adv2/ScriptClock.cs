/*
 * Puts the UI clock into search state when the parameter is 1 and ends search for any other value,
 * ending in the same frame; empty data leaves the clock untouched.
 */
using UnityEngine;

namespace Adv2
{
	//時計を表示
	public class ScriptClock : ScriptBase
	{
		public ScriptClock()
		{
		}


		//=================================================================================
		// enum
		//=================================================================================
		protected enum EParam
		{
			eState,
		}

		//ステート
		protected enum EState
		{
			eNormal,
			eSerch,
		}


		public override void Init(string[] data, bool skip)
		{
			if (data.Length == 0)
			{
				End();
				return;
			}
			
			EState eState	= (EState)GetInt(data, (int)EParam.eState, (int)EState.eNormal);

			//捜索状態なら
			if (EState.eSerch == eState)
			{
				Manager.m_UIMng.m_clock.StartUp();
			}
			else
			{
				Manager.m_UIMng.m_clock.EndSearch();
			}
			End();
		}
	}
}
