/*
 * Draws a Live2D character on the MonoBehaviour's transform, both in the editor and in play. Awake
 * initialises Live2D and calls Init, which loads the model, textures and canvas matrix and starts
 * an emotion motion. In play, each OnRenderObject advances the face motion queue, picks the next
 * idle or return-to-wait motion and smooths the mouth for lip sync before drawing. Other methods
 * move, tint, swap textures or flip the model, and OnDestroy releases it.
 */
using UnityEngine;
using BradeRel.Unity;
using live2d;
using BRARIVEL;

namespace Sys
{
	[ExecuteInEditMode]
	public class Live2DCharaModel : MonoBehaviour
	{
		/// <summary>
		/// Added to the base position when SetReverse flips the model.
		/// </summary>
		public Vector3 m_vHangingOffset = new Vector3( 0.0f, 0.66f, 0.0f );

		public TextAsset m_sMocFile;
		public Texture2D[] m_asTextureFiles;
		public Texture2D[] m_asExColorTextureFiles;
		public TextAsset[] m_asFaceMotionFiles;

		Live2DMotion m_sLive2DFaceMotion;
		MotionQueueManager m_sLive2DFaceManager;
		UnityEngine.Vector3 m_vBasePosi;
		bool m_bReverse;

		// 最終的にモデルを描くのは、このインスタンスです
		private Live2DModelUnity m_sLive2DModel;
		/// <summary>
		/// Maps canvas units into local space; it is multiplied with localToWorldMatrix every
		/// frame.
		/// </summary>
		UnityEngine.Matrix4x4 m_sLive2DCanvasPos;

		public int m_iCharacterID = 0;
		EEmotion m_eEmotion = EEmotion.eWait;
		bool m_bTalk = false;
		bool m_bUpdate = true;
		UnityEngine.Color m_sColor = UnityEngine.Color.white;
		/// <summary>
		/// Holds the last smoothed mouth opening, not an audio level.
		/// </summary>
		float m_fVoiceVolume = 0.0f;
		
		private void OnDestroy()
		{
			//すでにあるインスタンスを開放する
			if( null != m_sLive2DModel ){
				// The loop runs over m_asTextureFiles, so it covers the texture slots of the
				// default set.
				for( int i = 0; i < m_asTextureFiles.Length; ++i )
					m_sLive2DModel.releaseModelTextureNo( i );
				
				// アタッチ外れた時はポリゴンを消す。
				m_sLive2DModel.setMatrix( Matrix4x4.zero );
				
				m_sLive2DModel.releaseModel();
				m_sLive2DModel.deleteTextures();
				m_sLive2DModel = null;
			}
		}

		public int CharaID
		{
			get{ return m_iCharacterID; }
		}

		public EEmotion EmotionID
		{
			get{ return m_eEmotion; }
		}

		public bool Talk
		{
			get{ return m_bTalk; }
		}

		public bool UpdateMotion
		{
			get{ return m_bUpdate; }
			set{ m_bUpdate = value; }
		}

		public Color BaseColor
		{
			get { return m_sColor; }
			set
			{	m_sColor = value;			
				// 全てのテクスチャに対しての処理であることに注意！
				for( int i = 0; i < m_asTextureFiles.Length; ++i ) {
					// Alpha is ignored; only r, g and b tint each texture slot.
					m_sLive2DModel.setTextureColor(i, value.r, value.g, value.b);	
				}
			} 
		}

		public void ChangeTexture( bool ex )
		{
			// The alternate set is used only when it is non-empty; otherwise the default textures
			// are applied.
			if(ex && m_asExColorTextureFiles!=null && 0<m_asExColorTextureFiles.Length){
				for( int i = 0; i < m_asExColorTextureFiles.Length; ++i )
				{
					m_sLive2DModel.setTexture( i, m_asExColorTextureFiles[ i ] );
				}
			}
			else{
				for( int i = 0; i < m_asTextureFiles.Length; ++i )
				{
					m_sLive2DModel.setTexture( i, m_asTextureFiles[ i ] );
				}
			}
		}

		// Use this for initialization
		void Awake () 
		{
			Live2D.init();
			m_sLive2DFaceManager = new MotionQueueManager();

			// Saved so SetReverse can always rebuild the position from it and never add the offset
			// twice.
			m_vBasePosi = this.transform.localPosition;

			Init( m_iCharacterID );
		}

		public void Init( int chID, EEmotion emo = EEmotion.eWait , bool exColor = false)
		{
			m_iCharacterID = chID;
			m_sLive2DModel = Live2DModelUnity.loadModel( m_sMocFile.bytes );
			ChangeTexture( exColor );
			
			float modelWidth = m_sLive2DModel.getCanvasWidth();
			// A square projection of modelWidth by modelWidth, with depth from -50 to 50.
			m_sLive2DCanvasPos = Matrix4x4.Ortho( 0, modelWidth, modelWidth, 0, -50.0f, 50.0f );

			SetEmotion( emo , true , true );
		}

		void OnRenderObject()
		{
			{
				if( m_sLive2DModel == null ) return;
				
				m_sLive2DModel.setMatrix(this.transform.localToWorldMatrix * m_sLive2DCanvasPos );
				
				// In edit mode the model is updated and drawn without motions or lip sync.
				if( !Application.isPlaying ){
					m_sLive2DModel.update();
					m_sLive2DModel.draw();
					return;
				}

				if( m_bUpdate ) {
					// １回呼べばモーションが更新されます。
					m_sLive2DFaceManager.updateParam( m_sLive2DModel );
					if( m_sLive2DFaceManager.isFinished() )
					{
						// idleモードを設定します。
						switch( m_eEmotion )
						{
						case EEmotion.eWait:
							// Random.Range over ints 0 to 4 restarts idle 4 times in 5; otherwise
							// no motion starts and the check repeats next frame.
							if(Random.Range(0,5) != 0){
								m_sLive2DFaceManager.startMotion( m_sLive2DFaceMotion, false );
							}
							break;
						default:
							// 表情アニメ終わったので待機モーションに戻す
							SetEmotion( EEmotion.eWait, true, false );
							break;
						}
					}

					UpdateLipSync();
					m_sLive2DModel.update();			
				}
				// The model is drawn even when m_bUpdate is false, so it holds its last pose.
				m_sLive2DModel.draw();
			}
		}


		public void SetEmotion( EEmotion emo, bool force = false, bool fadeReset = false)
		{
			if( m_eEmotion != emo || force ) {
				// パスを指定して2.5Dアニメをロードし、モーションのフェードインを設定します。
				int idMotion = (int)emo;
				// Casting to Object makes the null check use UnityEngine.Object equality; an
				// out-of-range or empty slot loads nothing but the emotion is still recorded.
				if (idMotion < m_asFaceMotionFiles.Length && null != (Object)m_asFaceMotionFiles[idMotion]) 
				{
					m_sLive2DFaceMotion = Live2DMotion.loadMotion (m_asFaceMotionFiles [idMotion].bytes);
					if (fadeReset) {
						// A fade-in of 0 starts the motion without blending.
						m_sLive2DFaceMotion.setFadeIn (0);
					}
					// 待機モーションを設定します。
					m_sLive2DFaceManager.startMotion (m_sLive2DFaceMotion, false);
				}

				m_eEmotion = emo;
			}
		}

		public void Move( Vector3 target, float time)
		{
			this.gameObject.SetActive (true);
			if (0.0f >= time) {
				this.gameObject.transform.localPosition = target;
			} else {
				Vector3 posi = this.gameObject.transform.localPosition;
				// An existing TweenPosition is reused; ResetToBeginning restarts it from the
				// current position.
				TweenPosition tweenPosi = NGUITools.AddMissingComponent<TweenPosition> (this.gameObject);
				tweenPosi.@from = posi;
				tweenPosi.to = target;
				tweenPosi.duration = time;
				tweenPosi.ResetToBeginning ();
				tweenPosi.PlayForward ();
			}
		}

		public void SetColor(float r, float g, float b)
		{
			// 全てのテクスチャに対しての処理であることに注意！
			for( int i = 0; i < m_asTextureFiles.Length; ++i )
				m_sLive2DModel.setTextureColor( i, r, g, b );
		}

		public void SetTalk(bool sw)
		{
			m_bTalk = sw;
			if( sw ){
				// Lip sync starts from a closed mouth.
				m_fVoiceVolume = 0.0f;
			}
		}

		public void SetReverse( bool enable )
		{
			if (enable == m_bReverse)	return;

			if(enable){
				this.transform.localPosition = m_vBasePosi;
				this.transform.localPosition += m_vHangingOffset;
				// Turns the model about the x axis so it hangs upside down.
				this.transform.localRotation = new Quaternion (3.14f, 0.0f, 0.0f, 0.0f);
			}
			else{
				this.transform.localPosition = m_vBasePosi;
				this.transform.localRotation = Quaternion.identity;
			}
			m_bReverse = enable;
		}

		void UpdateLipSync()
		{
			float mouth = 0.0f;
			double sec = UtSystem.getUserTimeMSec() / 1000.0;
			double phase = sec * 2.0 * System.Math.PI;
			// 会話中は口を周期的に開閉させる
			float target = m_bTalk ? (float)( 0.5 + 0.5 * System.Math.Sin( phase / 0.3f ) ) : 0.0f;
			// Near the target it moves 10%, when closing 30%, when opening 80%; e.g. 0.9 toward
			// 0.1 gives 0.9*0.7+0.1*0.3 = 0.66.
			if( Mathf.Abs( m_fVoiceVolume - target ) < 0.2f ) {
				mouth = m_fVoiceVolume * 0.9f + target * 0.1f;
			}
			else if( m_fVoiceVolume - target > 0.2f ) {
				mouth = m_fVoiceVolume * 0.7f + target * 0.3f;
			}
			else {
				mouth = m_fVoiceVolume * 0.2f + target * 0.8f;
			}
			m_fVoiceVolume = mouth;
			m_sLive2DModel.setParamFloat( "PARAM_MOUTH_OPEN_Y", mouth );
		}
	}
}
