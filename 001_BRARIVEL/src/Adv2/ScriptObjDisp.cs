/*
 * Shows or hides a scene object by name and ends in the same frame; on/off defaults to -1, so the
 * object is hidden unless a positive value is given.
 */
using UnityEngine;

namespace Adv2
{
	//オブジェクト表示設定
	public class ScriptObjDisp :ScriptBase
	{
		private enum EParam
		{
			eName,		//オブジェクト名
			eOnOff,		//アクティブかどうか
		}
		
		public override void Init(string[] data, bool skip)
		{
			//オブジェクト名
			string sName	= GetParam(data, (int)EParam.eName, string.Empty);
			
			//アクティブにするかどうか
			int  iOnOff		= GetInt(data, (int)EParam.eOnOff, -1);
			
			Manager.SetDispObject( sName, (iOnOff > 0) );
			
			End();
		}
	}
}
