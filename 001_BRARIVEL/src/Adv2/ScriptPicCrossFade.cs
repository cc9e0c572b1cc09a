/*
 * Fades a background texture in by ID, or out, over a time with a TweenAlpha from the UI manager,
 * and ends once the tween disables itself. Suspend applies or releases the texture at once
 * instead.
 */
using System;
using UnityEngine;

namespace Adv2
{
	//背景クロスフェード
	public class ScriptPicCrossFade : ScriptBase
	{
		private enum EParam
		{
			eFadeType,	//フェードタイプ
			eBTID,		//背景テクスチャID
			eFadeTime,	//フェードタイム
		}

		private int			m_fadeType;
		private TweenAlpha	m_twAlpha;
		
		public ScriptPicCrossFade()
		{
		}
		
		public override void Init(string[] data, bool skip)
		{
			// フェードタイプ
			m_fadeType	= GetInt(data,	(int)EParam.eFadeType,	0);
			// テクスチャＩＤ
			int iID		= GetInt(data,	(int)EParam.eBTID,		0);
			// フェード時間
			float time	= GetFloat(data, (int)EParam.eFadeTime,	0.0f);
			
			if( GameStateManager.Mission.IsSuspend )
			{
				if( m_fadeType > 0 )
				{
					Manager.m_UIMng.CreateBackTexture(iID);
				}
				else
				{
					Manager.m_UIMng.ReleaseBackTexture();
				}
				
				End();
			}
			else
			{
				if( m_fadeType > 0 )
				{
					m_twAlpha = Manager.m_UIMng.FadeInBackTexture(iID,time);
				}
				else
				{
					m_twAlpha = Manager.m_UIMng.FadeOutBackTexture(time);
				}
			}
		}

		protected override void Update()
		{
			// Only a negative type releases the texture after the tween; type 0 fades out but
			// keeps it, and a positive type fades in.
			if( !m_twAlpha.enabled )
			{
				//デストロイしないと、squareのリセットが上手くいかない
				UnityEngine.Object.Destroy( m_twAlpha );

				//アウト演出終了
				if( m_fadeType < 0 )
				{
					Manager.m_UIMng.ReleaseBackTexture();
				}
				//背景更新を行うためにスクリプト終了
				End();
			}
		}
	}
}
