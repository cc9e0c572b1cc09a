/*
 * Flashes the screen in a color a number of times over a time, through an AdvFlush component added
 * to this command's own object; Update ends the command once the component stops running.
 */
using UnityEngine;

namespace Adv2
{
	//画面フラッシュ
	public class ScriptFlush:ScriptBase
	{
		//=================================================================================
		// enum
		//=================================================================================
		protected enum EParam
		{
			eCOLOR,
			eCOUNT,
			eTIME,
			eWAIT,
		}
		
		//=================================================================================
		// メンバ定義
		//=================================================================================
		private AdvFlush			m_flush = null;
		
		
		//=================================================================================
		// 公開関数
		//=================================================================================
		public ScriptFlush()
		{
		}
		
		public override void Init(string[] data, bool skip)
		{
			// Suspend ends without flashing.
			if( GameStateManager.Mission.IsSuspend )
			{
				End();
				return;
			}
			
			int iColor		= GetInt(data, (int)EParam.eCOLOR, 0);
			int iCount		= GetInt(data, (int)EParam.eCOUNT, 0);
			float fTime		= GetFloat(data, (int)EParam.eTIME, 0f);
			int iWait		= GetInt(data, (int)EParam.eWAIT,	0);
			
			m_flush = gameObject.AddComponent<AdvFlush>();
			m_flush.StartExec(iColor, iCount, fTime);
			
			// Wait defaults to 0, so the command ends at once unless a positive wait is given. For
			// example 2,3,1.0,1 flashes color 2 three times over one second and waits.
			if( iWait <=0 )
			{
				End();
			}
		}
		
		//=================================================================================
		// プロテクト関数
		//=================================================================================
		protected override void Update()
		{
			if( null==m_flush || !m_flush.IsExec )
			{
				End();
			}
		}
	}
}
