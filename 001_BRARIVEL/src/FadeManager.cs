/*
 * Drives a full-screen fade by animating m_cnt, the alpha that OnGUI writes into the UITexture's
 * color on each pass. Fade calls arm a fade; Update moves m_cnt toward 0 for a fade in or toward 1
 * for a fade out over m_fDuration seconds. It then stops, flips m_type to the opposite direction
 * and starts any queued follow-up through FadeStart.
 */
using UnityEngine;

public class FadeManager : MonoSingleton<FadeManager>
{
	private Texture2D	m_texture		= null;			//!< テクスチャ
	[SerializeField]
	private UITexture	m_fadeUI;							//!< フェードUI

	private bool		m_flag			= false;		//!< trueならフェード中
	private Color		m_fadeColor		= new Color(0.0f, 0.0f, 0.0f, 0.0f);		//!< フェード色
	private float		m_cnt			= 0.0f;			//!< カウンター
	private float		m_fDuration		= 0.5f;		//!< 遅延時間
	private float		m_progress		= 0.0f;		//!< 経過時間
	private EFadeType	m_type			= EFadeType.eFADE_NONE;
	private EFadeType	m_nextReq		= EFadeType.eFADE_NONE;
	
	public override void OnInitialize()
	{
		// Keeps the fader alive across scene loads so a fade can span a scene change.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// 毎フレーム処理
	/// </summary>
	void Update()
	{
		if( m_flag == false )return;

		m_progress += Time.deltaTime;
		// With a zero duration, any elapsed time gives an infinite ratio that clamps to 1,
		// finishing in one frame.
		float progress = Mathf.Clamp01(m_progress / m_fDuration);
		
		switch( m_type )
		{
		case EFadeType.eFADE_IN:
			m_cnt = 1.0f - progress;
			
			if( progress >= 1.0f )
			{
				m_flag = false;
				m_type = EFadeType.eFADE_OUT;
				if( m_nextReq != EFadeType.eFADE_NONE )
				{
					// FadeStart clears m_nextReq, so only one follow-up fade is chained.
					FadeStart( m_nextReq );
				}
			}
			break;
		case EFadeType.eFADE_OUT:
			m_cnt = 0.0f + progress;
			
			if( progress >= 1.0f )
			{
				m_flag = false;
				m_type = EFadeType.eFADE_IN;
				if( m_nextReq != EFadeType.eFADE_NONE )
				{
					FadeStart( m_nextReq );
				}
			}
			break;
		}
	}

	/// <summary>
	/// 毎フレーム描画処理
	/// </summary>
	void OnGUI()
	{
		m_fadeColor.a = m_cnt;
		m_fadeUI.color = m_fadeColor;
	}
	
	/// <summary>
	/// フェード中か
	/// </summary>
	public bool IsFade()
	{
		return m_flag;
	}
	
	
	/// <summary>
	/// 強制フェード開始
	/// </summary>
	public void FadeStart( EFadeType fadeType )
	{
		// Starts the requested fade with no chained request.
		m_flag	= true;
		m_type = fadeType;
		m_nextReq = EFadeType.eFADE_NONE;
		m_progress = 0.0f;
	}
	
	/// <summary>
	/// フェードイン（黒から通常へ）
	/// </summary>
	public void FadeIn( EFadeType next = EFadeType.eFADE_NONE)
	{
		if( m_flag == false )
		{
			// When idle and already clear, nothing starts; a fade in that is already running is
			// not restarted.
			if( m_cnt <= 0.0f )	return;
		}
		else
		{
			if( m_type == EFadeType.eFADE_IN )return;
		}
		
		// Only RGB matters because OnGUI overwrites alpha; this restores black after a colored
		// fade. Starting mid fade-out resets progress: with 0.5s and m_cnt at 0.5, the next frame
		// sets m_cnt near 1, a jump back to black.
		m_fadeColor		= new Color(0.0f, 0.0f, 0.0f, 0.0f);
		m_flag			= true;
		m_type			= EFadeType.eFADE_IN;
		m_nextReq		= next;
		m_progress		= 0.0f;
	}

	/// <summary>
	/// フェードアウト（通常から黒へ）
	/// </summary>
	public void FadeOut( EFadeType next = EFadeType.eFADE_NONE)
	{
		if( m_flag == false )
		{
			if( m_cnt >= 1.0f )	return;
		}
		else
		{
			if( m_type == EFadeType.eFADE_OUT )return;
		}
		
		m_fadeColor		= new Color(0.0f, 0.0f, 0.0f, 0.0f);
		m_flag			= true;
		m_type			= EFadeType.eFADE_OUT;
		m_nextReq		= next;
		m_progress		= 0.0f;
	}
	
	/// <summary>
	/// フェードイン（黒から通常へ）
	/// </summary>
	public void FadeInTpye(float fTime, Color iColor, EFadeType next = EFadeType.eFADE_NONE)
	{
		m_flag			= true;
		m_type			= EFadeType.eFADE_IN;
		m_nextReq		= next;
		// The duration and color stay set for later fades; FadeStart keeps both, while FadeIn and
		// FadeOut reset only the color.
		m_fDuration		= fTime;
		m_fadeColor		= iColor;
		m_progress		= 0.0f;
	}
	
	/// <summary>
	/// フェードアウト（通常から黒へ）
	/// </summary>
	public void FadeOutTpye(float fTime, Color iColor, EFadeType next = EFadeType.eFADE_NONE)
	{
		m_flag			= true;
		m_type			= EFadeType.eFADE_OUT;
		m_nextReq		= next;
		m_fDuration		= fTime;
		m_fadeColor		= iColor;
		m_progress		= 0.0f;
	}
	
	public void SetFadeData(float fTime, Color iColor)
	{
		m_fDuration		= fTime;
		m_fadeColor		= iColor;
	}

	public void SetFadeTime(float fTime)
	{
		m_fDuration		= fTime;
	}

	
	/// <summary>
	/// フェードのアルファ値を返す
	/// </summary>
	public float FadeAlpha
	{
		get { return m_cnt;}
	}
}
