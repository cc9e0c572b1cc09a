/*
 * Turns Live2D color correction on or off with a type and ends in the same frame; on/off defaults
 * to 1 and type to 0.
 */
using UnityEngine;

namespace Adv2
{
	//view_dataを見て変更
	public class ScriptLive2DColorCorrection : ScriptBase
	{
		//=================================================================================
		// enum
		//=================================================================================
		protected enum EState
		{
			eOnOff,
			eType,
		}

		public override void Init(string[] data, bool skip)
		{
			int iOnOff		= GetInt(data, (int)EState.eOnOff,	1);
			int iType		= GetInt(data, (int)EState.eType,	0);
			
			Manager.SetColorCorrectionLive2D( (iOnOff>0), iType);
			
			End();
		}
	}
}
