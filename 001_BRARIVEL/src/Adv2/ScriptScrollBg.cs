/*
 * Scrolls the background by adding an AdvBgScroll component to the background manager's object and
 * turning off the object camera. When waiting, Update ends the command once scrolling stops.
 */
using UnityEngine;

namespace Adv2
{
	//背景スクロール
	public class ScriptScrollBg:ScriptBase
	{
		private enum EParam
		{
			eType,		//スクロールタイプ

			eTime,		//時間
			eWait,		//操作待ちフラグ

			eTexture,	//テクスチャ名（ムービー）
		}


		private AdvBgScroll			m_bgScroll = null;
		
		public ScriptScrollBg()
		{
		}
		
		public override void Init(string[] data, bool skip)
		{
			if( GameStateManager.Mission.IsSuspend )
			{
				End();
				return;
			}
			
			int iType			= GetInt(data,(int)EParam.eType,0);
			float time			= GetFloat(data, (int)EParam.eTime, 0.0f);
			int iWait			= GetInt(data, (int)EParam.eWait, -1);
			string sTexture		= GetParam(data, (int)EParam.eTexture, string.Empty);
			
			// 後ろのオブジェクトにスクロールスクリプトをアタッチ
			GameObject obj = Manager.m_bgMng.gameObject;
			
			if (obj == null)
			{
				End();
				return;
			}

			m_bgScroll = obj.AddComponent<AdvBgScroll>();
			m_bgScroll.Init((EScrollType)iType, time, sTexture);
			
			Manager.InactiveObjectCamera();
			
			// Wait defaults to -1, and 0 or less ends at once, so an omitted wait does not wait; a
			// positive value is needed to wait.
			if( iWait <= 0)
			{
				End();
			}
		}

		protected override void Update ()
		{
			if( null == m_bgScroll || false == m_bgScroll.IsScroll )
			{
				End ();
			}
		}
	}
}
