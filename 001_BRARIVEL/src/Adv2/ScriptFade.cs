/*
 * Fades the screen in or out, either through FadeManager with a color from AdvDefine or through a
 * UI fade layer tween. When waiting, it ends once that fade stops. A type above 0 fades in and
 * anything else fades out; suspend ends without fading.
 */
using UnityEngine;

namespace Adv2
{
	//フェード演出
	public class ScriptFade:ScriptBase
	{
		protected enum EState
		{
			eTYPE,
			eTIME,
			eCOLOR,
			eLAY,
			eWAIT,
		}
		
		private int				m_fadeType	= 0;
		private int				m_isLay		= 0;
		private TweenAlpha		m_fadeLayCtrl;
		
		public ScriptFade()
		{
		}
		
		public override void Init(string[] data, bool skip)
		{
			if( GameStateManager.Mission.IsSuspend )
			{
				End();
				return;
			}
			
			m_fadeType	= GetInt(data, (int)EState.eTYPE,  0);
			float fTime	= GetFloat(data, (int)EState.eTIME, 0.5f);
			int iColor	= GetInt(data, (int)EState.eCOLOR,  0);
			m_isLay		= GetInt(data, (int)EState.eLAY,    0);
			int iWait	= GetInt(data, (int)EState.eWAIT,   1);
			
			if( 0 == m_isLay )
			{
				if( m_fadeType > 0 )
				{
					MonoSingleton<FadeManager>.instance.FadeInTpye(fTime, AdvDefine.cFadeColor[iColor], EFadeType.eFADE_NONE);
				}
				else
				{
					MonoSingleton<FadeManager>.instance.FadeOutTpye(fTime, AdvDefine.cFadeColor[iColor], EFadeType.eFADE_NONE);
				}
			}
			else
			{
				// For the layer, a fade in runs alpha from 1 to 0 and a fade out from 0 to 1.
				float from = (m_fadeType > 0)? 1:0;
				float to   = (m_fadeType > 0)? 0:1;
				
				m_fadeLayCtrl = Manager.m_UIMng.FadeLayUI( from, to, fTime );
			}
			
			// Wait defaults to 1, so the command waits unless 0 or less is given.
			if( iWait <=0 )
			{
				End();
			}
		}
		
		protected override void Update()
		{
			if( 0==m_isLay )
			{
				if( !MonoSingleton<FadeManager>.instance.IsFade() )
				{
					End();
				}
			}
			else
			{
				if( !m_fadeLayCtrl.enabled )
				{
					//フエードが終わっても見た目が変わらないのでシステム操作用のフェードレイヤを消す
					if( m_fadeType > 0 )
					{
						m_fadeLayCtrl.gameObject.SetActive(false);
					}
					
					End();
				}
			}
		}
	}
}
