/*
 * Sequences the credits with a state machine that advances once per frame. It loads the credit
 * asset, waits a start delay, plays the credits music and waits for the music's length. It then
 * stops the music and waits a final delay, after which IsFinish returns true. The wait times
 * default to 3, 60 and 10 seconds, and a Setup_CreditParam on the loaded asset replaces them. Each
 * Init step sets a countdown, and the matching Wait step counts it down.
 */
using UnityEngine;


public class Setup_CreditsManager : UIBase
{
	private enum eMainStep
	{
		ABLoad_Init
		,ABLoad_Wait

		,Start_Init
		,Start_Wait

		,Music_Init
		,Music_Wait

		,Last_Init
		,Last_Wait

		,End
	}
	
	private float m_waitSec_Now;
	private eMainStep m_mainStep;
	private bool m_bundleLoadFinished;

	private float m_waitSec_StartWait = 3.0f;
	private float m_waitSec_MusicWait = 60.0f;
	private float m_waitSec_LastWait = 10.0f;

	//--------------------------------
	// ACCESSOR
	//--------------------------------
	public bool IsFinish()
	{
		return m_mainStep == eMainStep.End;
	}

	//--------------------------------
	// PRIVATE_METHOD
	//--------------------------------
	void Awake()
	{
		m_mainStep = eMainStep.ABLoad_Init;
		m_waitSec_Now = 0.0f;
		Sound_Manager.BGM.Stop(0.5f);
	}

	void Update()
	{
		eMainStep step = m_mainStep;
		switch(step)
		{
		case eMainStep.ABLoad_Init:

			// クレジット読み込み.
			AssetBundleManager.GetAsset("Setup/Setup_Credit_txt_set", (asset, isError) =>
			{
				// On error the loaded flag is never set, so the machine stays in ABLoad_Wait and
				// never finishes.
				if (isError)
				{
					return;
				}

				if(asset)
				{
					GameObject obj = GameObject.Instantiate(asset) as GameObject;
					// The asset is parented under this manager, so it is destroyed together with
					// the credits screen.
					obj.transform.parent = this.gameObject.transform;
					obj.transform.localScale = Vector3.one;
					obj.transform.localPosition = Vector3.zero;

					Setup_CreditParam param = obj.GetComponent<Setup_CreditParam>();
					if(param != null)
					{
						m_waitSec_StartWait = param.m_waitSec_StartWait;
						m_waitSec_MusicWait = param.m_waitSec_MusicWait;
						m_waitSec_LastWait = param.m_waitSec_LastWait;
					}
				}

				m_bundleLoadFinished = true;
			}, false);

			// The machine leaves this step at once, so the asset is requested only once. The
			// callback may arrive on a later frame.
			step = eMainStep.ABLoad_Wait;
			break;

		case eMainStep.ABLoad_Wait:

			if(m_bundleLoadFinished)
			{
				step = eMainStep.Start_Init;
			}

			break;

		case eMainStep.Start_Init:

			SetWaitSec(m_waitSec_StartWait);
			step = eMainStep.Start_Wait;
			break;

		case eMainStep.Start_Wait:

			if(UpdateWaitSec())
			{
				// 曲再生.
				Sound_Manager.BGM.Play(EBGMKind.eZANGE, 0.5f, false);
				step = eMainStep.Music_Init;
			}

			break;

		case eMainStep.Music_Init:

			SetWaitSec(m_waitSec_MusicWait);
			step = eMainStep.Music_Wait;
			break;

		case eMainStep.Music_Wait:

			if(UpdateWaitSec())
			{
				step = eMainStep.Last_Init;
			}
			break;

		case eMainStep.Last_Init:

			Sound_Manager.BGM.Stop(0.5f);
			SetWaitSec(m_waitSec_LastWait);
			step = eMainStep.Last_Wait;
			break;

		case eMainStep.Last_Wait:

			if(UpdateWaitSec())
			{
				step = eMainStep.End;
			}

			break;

		case eMainStep.End:
			break;
		}

		// The new step takes effect at the end of Update, so at most one case runs per frame.
		if(step != m_mainStep)
		{
			m_mainStep = step;
		}
	}

	private void SetWaitSec( float sec )
	{
		m_waitSec_Now = sec;
	}

	private bool UpdateWaitSec()
	{
		m_waitSec_Now -= Time.deltaTime;

		// The comparison is strict, so a wait ends on the first frame that goes below zero. For
		// example, 3 seconds at 1/30-second frames ends after about 91 frames.
		return m_waitSec_Now < 0.0f;
	}
}
