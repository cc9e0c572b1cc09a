/*
 * Sets the manager's maximum character opacity and ends in the same frame.
 */
using UnityEngine;

namespace Adv2
{
	//表示時の最大不透明度
	public class ScriptMaxCharaAlpha:ScriptBase
	{
		//=================================================================================
		// enum
		//=================================================================================
		protected enum EState
		{
			eValue,
		}

		//=================================================================================
		// メンバ定義
		//=================================================================================
		readonly float cMaxAlpha = 1.0f;
		

		public override void Init(string[] data, bool skip)
		{
			float fValue	= GetFloat(data,(int)EState.eValue,	cMaxAlpha);
			// The value is clamped to 0 through 1, so 1.5 stores 1 and -0.2 stores 0; a missing
			// value stores 1.
			Manager.MaxCharaAlpha = Mathf.Clamp( fValue, 0f, cMaxAlpha );
			
			End();
		}
	}
}
