/*
 * Turns the Live2D bloom effect on or off with a type and ends in the same frame; on/off defaults
 * to 1, so an empty row turns bloom on with type 0.
 */
using UnityEngine;

namespace Adv2
{
	//Bloom演出
	public class ScriptLive2DBloom : ScriptBase
	{
		//=================================================================================
		// enum
		//=================================================================================
		protected enum EState
		{
			eOnOff,
			eType,
		}

		//=================================================================================
		// 公開関数
		//=================================================================================
		public override void Init(string[] data, bool skip)
		{
			int iOnOff		= GetInt(data, (int)EState.eOnOff,	1);
			int iType		= GetInt(data, (int)EState.eType,	0);

			Manager.SetBloomLive2D( (iOnOff>0), iType);

			End();
		}
	}
}
