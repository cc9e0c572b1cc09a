/*
 * Runs a flash effect as repeated fade-out and fade-in pairs through the shared FadeManager.
 * StartExec starts the first fade-out and sets IsExec. Update then advances a step each time a
 * fade finishes, and after the last fade-in the component removes itself.
 */
using UnityEngine;

namespace Adv2
{
	//=============================================================================
	/*!
	 *	@brief	AdvFlush
	 *			フラッシュ演出の実行
	 */
	//=============================================================================
	public class AdvFlush : MonoBehaviour
	{
		private enum EExecStep
		{
			eFadeOut = 0,
			eFadeIn,
		}

		private int			m_maxCount;		// 最大実行回数
		private int			m_curCount;		// 現在の実行回数
		private float		m_fadeTime;		// フラッシュ演出にかかる時間
		private int			m_color;		// フラッシュのカラー
		private EExecStep	m_step;			// フラッシュの状態

		public bool		IsExec { get; set; }

		private void	Update()
		{
			if( IsExec == false )	return;

			Exec();
		}

		// 実行
		public void	StartExec( int color, int count, float time )
		{
			m_maxCount = count;
			m_color = color;
			m_curCount = 0;
			// Each flash gets time/count seconds, halved for its two fades; for example, time 1.2
			// with count 3 gives 0.2 seconds per fade.
			m_fadeTime = time / m_maxCount;
			m_fadeTime /= 2.0f;

			// color indexes AdvDefine.cFadeColor, so 0 is black and 1 is white.
			MonoSingleton<FadeManager>.instance.FadeOutTpye( m_fadeTime, AdvDefine.cFadeColor[m_color], EFadeType.eFADE_NONE );
			m_step = EExecStep.eFadeOut;

			IsExec = true;
		}

		// 実行
		private void	Exec()
		{
			switch( m_step ) {
				case EExecStep.eFadeOut:	// 非表示
					if( MonoSingleton<FadeManager>.instance.IsFade() == false ) {
						MonoSingleton<FadeManager>.instance.FadeInTpye( m_fadeTime, AdvDefine.cFadeColor[m_color], EFadeType.eFADE_NONE );
						m_step = EExecStep.eFadeIn;
					}
					break;

				case EExecStep.eFadeIn:  // 表示
					if( MonoSingleton<FadeManager>.instance.IsFade() == false ) {
						// A flash counts as done after its fade-in; with count 3 this branch
						// starts two more fade-outs before finishing.
						m_curCount ++;
						if( m_curCount < m_maxCount ) {
							MonoSingleton<FadeManager>.instance.FadeOutTpye( m_fadeTime, AdvDefine.cFadeColor[m_color], EFadeType.eFADE_NONE );
							m_step = EExecStep.eFadeOut;
						} else {
							IsExec = false;
							Destroy( this );
						}
					}
					break;
			}

		}
	}
}
