/// <summary>
/// 名前空間.
/// </summary>
namespace Sys
{
	/// <summary>
	/// UI管理クラス.
	/// </summary>
	public class Live2DChara : UnityEngine.MonoBehaviour
	{
		public UnityEngine.Camera			m_sRenderCamera;
		public UITexture					m_sRenderTexture;
		
		protected Live2DCharaModel			m_sModel = null;
		protected bool						m_bFade = false;
		protected bool						m_bResetAtnim = false;
		
		private UnityEngine.RenderTexture	m_renderTexture;
		/// <summary>
		/// The highest alpha faded toward so far. When a fade ends below it, the fade counts as a
		/// fade-out.
		/// </summary>
		private float						m_maxTarget = 1.0f;
		
		/// <summary>
		/// アクティブ状態にあるか.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return ( null != m_sModel && m_sModel.gameObject.activeSelf );
			}
		}

		/// <summary>
		/// キャラクターIDアクセッサ.
		/// </summary>
		public int CharaID
		{
			get
			{
				// Returns -1 when no model is set.
				return ( null != m_sModel ) ? m_sModel.CharaID : -1;
			}
		}

		/// <summary>
		/// 破棄
		/// </summary>
		void OnDestroy() 
		{
			if (m_sModel != null)
			{
				Destroy (m_sModel);
				m_sModel = null;
			}

			if (m_renderTexture != null)
			{
				Destroy(m_renderTexture);
				m_renderTexture = null;
			}
		}

		/// <summary>
		/// 口パクスイッチ.
		/// </summary>
		/// <param name="sw">Switch.</param>
		public void SetTalk( bool sw )
		{
			if( null == m_sModel )		{ return; }

			m_sModel.SetTalk ( sw );
		}

		/// <summary>
		/// 表情切替.
		/// </summary>
		/// <param name="emotion"></param>
		/// <param name="force"></param>
		/// <param name="reset"></param>
		public void SetEmotion( EEmotion emotion, bool force, bool reset )
		{
			m_sModel.SetEmotion ( emotion, force, reset );
		}
		public void SetEmotion( EEmotion emotion, bool force = false )
		{
			// The reset flag is used once. It is set when a fade-out finishes, so the first
			// emotion after that restarts the animation.
			m_sModel.SetEmotion ( emotion, force, m_bResetAtnim );
			m_bResetAtnim = false;
		}

		/// <summary>
		/// 座標指定.
		/// </summary>
		/// <param name="pos">座標.</param>
		public void SetPosition( UnityEngine.Vector3 pos )
		{
			m_sRenderTexture.transform.localPosition = pos;
		}

		/// <summary>
		/// 座標取得.
		/// </summary>
		/// <returns>位置データ.</returns>
		public UnityEngine.Vector3 GetPosition()
		{
			return m_sRenderTexture.transform.localPosition;
		}

		/// <summary>
		/// テクスチャアクセッサ.
		/// </summary>
		/// <value>テクスチャ.</value>
		public UITexture Tex
		{
			get
			{
				return m_sRenderTexture;
			}
		}

		/// <summary>
		/// 左右反転の有効化.
		/// </summary>
		/// <param name="enable">Enable.</param>
		public void SetReverse( bool enable )
		{
			m_sModel.SetReverse( enable );
		}

		/// <summary>
		/// モデルの解放.
		/// </summary>
		public void ReleaseModel()
		{
			if (null != m_sModel)
			{
				Destroy (m_sModel.gameObject);
				m_sModel = null;
			}
		}

		/// <summary>
		/// モデルの差し替え.
		/// </summary>
		/// <param name="model">モデルデータ.</param>
		public void SetModel(Live2DCharaModel model)
		{
			// The model's current local position is reused so it is kept across the reparenting.
			UnityEngine.Vector3 v = model.transform.localPosition;	//２頭対応
			SetModel ( model, v );
		}

		/// <summary>
		/// モデルの差し替え.
		/// </summary>
		/// <param name="model">モデルデータ.</param>
		/// <param name="pos">位置データ.</param>
		public void SetModel( Live2DCharaModel model, UnityEngine.Vector3 pos  )
		{
			if (null != m_sModel)
			{
				// The previous model is only deactivated, not destroyed.
				m_sModel.gameObject.SetActive( false );
			}

			m_sModel = model;

			// Parent first, so that pos is applied relative to this object.
			m_sModel.transform.parent = this.transform;
			m_sModel.transform.localPosition = pos;
			m_sModel.gameObject.SetActive( true );
			m_sModel.UpdateMotion = true;
		}

		/// <summary>
		/// モーション更新の設定.
		/// </summary>
		/// <param name="update">If set to <c>true</c> update.</param>
		public void SetUpdateMotion( bool update )
		{
			m_sModel.UpdateMotion = update;
		}

		/// <summary>
		/// モーション更新の状態のチェック.
		/// </summary>
		/// <returns><c>true</c>, if update motion was ised, <c>false</c> otherwise.</returns>
		public bool IsUpdateMotion()
		{
			return m_sModel.UpdateMotion;
		}

		/// <summary>
		/// レンダーテクスチャの作成.
		/// </summary>
		public void CreateRenderTexture()
		{
			// カメラ＆レンダーテクスチャを有効化
			this.transform.FindChild( "RenderCamera" ).gameObject.SetActive( true );
			this.transform.FindChild( "NormalCamera" ).gameObject.SetActive( false );
		}

		/// <summary>
		/// レンダーテクスチャの取得.
		/// </summary>
		/// <returns>レンダーテクスチャ.</returns>
		public UnityEngine.RenderTexture GetRenderTexture()
		{
			return m_renderTexture;
		}

		/// <summary>
		/// フェードイン/アウト.
		/// </summary>
		/// <param name="target">Target.</param>
		public void Fade( float target, float time )
		{
			// Drawing is enabled before anything else, so a fade-in starts on visible objects.
			SetDraw ( true );

			UITexture texture = m_sRenderTexture.gameObject.GetComponent<UITexture>();
			// Already at the target: no tween runs and OnFadeFinish is not called.
			if( target == texture.alpha )	{ return; }

			// Only a fade-in raises the reference. For example, after fading 0 to 1, a later fade
			// to 0.5 counts as a fade-out.
			if( target > texture.alpha )	{ m_maxTarget = target; }
			if( 0.0f < time )
			{
				m_bFade = true;

				TweenAlpha comp = NGUITools.AddMissingComponent<TweenAlpha> (m_sRenderTexture.gameObject);
				comp.from = m_sRenderTexture.alpha;
				comp.to = target;
				comp.duration = time;
				comp.ResetToBeginning ();
				comp.PlayForward ();
				comp.AddOnFinished ( new EventDelegate( this, "OnFadeFinish") );
			}
			else
			{
				// 一瞬で終了する
				m_sRenderTexture.alpha = target;
				// An instant fade runs the finish step synchronously.
				OnFadeFinish();

				TweenAlpha comp = NGUITools.AddMissingComponent<TweenAlpha> (m_sRenderTexture.gameObject);
				// A leftover tween is disabled so IsFadeExec reports false and the tween cannot
				// overwrite alpha.
				comp.enabled = false;
			}
		}

		/// <summary>
		/// 色指定.
		/// </summary>
		/// <param name="col">色データ.</param>
		public void SetColor( UnityEngine.Color col )
		{
			m_sModel.BaseColor = col;
		}

		/// <summary>
		/// フェード終了コールバック.
		/// </summary>
		private void OnFadeFinish()
		{
			// Ending below the highest target means the fade went out. The character is hidden,
			// the model is kept for a later fade-in, and the next SetEmotion resets the animation.
			if (m_maxTarget > m_sRenderTexture.alpha) 
			{
				SetDraw( false );
				m_bResetAtnim = true;
			}
			m_bFade = false;
		}

		/// <summary>
		/// 描画有無の設定.
		/// </summary>
		/// <param name="enable">有無.</param>
		private void SetDraw( bool enable )
		{
			m_sRenderCamera.gameObject.SetActive( enable );
			m_sRenderTexture.gameObject.SetActive( enable );
			if (null != m_sModel)
			{
				m_sModel.gameObject.SetActive( enable );
			}
		}

		/// <summary>
		/// フェードアニメ中か.
		/// </summary>
		/// <returns></returns>
		public bool IsFadeExec()
		{
			TweenAlpha comp = m_sRenderTexture.gameObject.GetComponent<TweenAlpha>();
			return ( null != comp && comp.enabled );
		}

		/// <summary>
		/// アニメをスキップ.
		/// </summary>
		public void SkipAnim()
		{
			TweenAlpha comp = m_sRenderTexture.gameObject.GetComponentInChildren<TweenAlpha>();
			if( null != comp )
			{
				UITexture texture = m_sRenderTexture.gameObject.GetComponent<UITexture>();
				texture.alpha = comp.to;
				comp.enabled = false;

				// A skip only runs the finish step when the fade ends at 0 or below.
				if( 0.0f >= texture.alpha )		{ OnFadeFinish(); }
			}
		}

		/// <summary>
		/// ハイライト設定.
		/// </summary>
		/// <param name="enable">Enable.</param>
		public void SetHighlight( bool enable )
		{
			if( null == m_sModel )		{ return; }

			if( enable )
			{
				m_sRenderTexture.color = UnityEngine.Color.white;
				// Depth 1 draws the highlighted texture above unhighlighted ones at depth 0.
				m_sRenderTexture.depth = 1;
			}
			else
			{
				m_sRenderTexture.color = UnityEngine.Color.gray;
				m_sRenderTexture.depth = 0;
			}
		}

		/// <summary>
		/// ログ表示のON/OFF.
		/// </summary>
		/// <param name="sw">スイッチ.</param>
		private void SwitchDispLog( bool sw )
		{
			if( null != m_sModel )
			{
				// Motion updates pause while the log is shown.
				m_sModel.UpdateMotion = !sw;
			}
		}
	}
}
