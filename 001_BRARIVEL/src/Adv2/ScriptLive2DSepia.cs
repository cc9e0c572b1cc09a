/*
 * Turns the Live2D sepia tone on for an on/off value above 0, the default being 1, and off
 * otherwise, ending in the same frame.
 */
using UnityEngine;

namespace Adv2
{
	//セピアトーン
	public class ScriptLive2DSepia : ScriptBase
	{
		//=================================================================================
		// enum
		//=================================================================================
		protected enum EState
		{
			eOnOff,
		}

		public override void Init(string[] data, bool skip)
		{
			int iOnOff		= GetInt(data, (int)EState.eOnOff,	1);
			
			Manager.SetSepiaToneLive2D( (iOnOff>0) );
			
			End();
		}
	}
}
