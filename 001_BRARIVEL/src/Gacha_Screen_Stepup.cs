/*
 * Plays the step-up gacha reveal by walking the child Animations in hierarchy order, starting each
 * known one and waiting for it to end before moving on. The demon shown belongs to the first step
 * whose progress is not yet in the step lottery cache, and it is drawn in flat black. After the
 * last animation, a tap on the demon plays its fade and finishes the screen. A skip button jumps
 * every animation to its end.
 */
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using System.Collections;
using UnityEngine;

public class Gacha_Screen_Stepup : UIBase
{
	public GameObject SSR;

	private GachaData					m_gacha;
	private UIBase						m_majin;
	private System.Action				m_didEnd;

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	private GameObject m_skip;
	public void Init(GachaData gacha, System.Action didEnd)
	{
		m_gacha = gacha;
		m_didEnd = didEnd;

		// スキップボタンの準備
		m_skip = InstantiatePrefab(gameObject, "GachaSkip");
		UIBase skip = m_skip.AddComponent<UIBase>();
		EventDelegate.Add(skip.GetScript<UIButton>("Btn_skip").onClick, () =>
		{
			foreach(Animation anim in transform.GetComponentsInChildren<Animation>(true))
			{
				foreach(AnimationState state in anim)
				{
					state.time = state.length;
				}
			}
		});

		// 再生開始
		StartCoroutine(ScenePlay());
	}

	IEnumerator ScenePlay()
	{
		Animation[] anims = transform.GetComponentsInChildren<Animation>(true);
		for(int i = 0; i < anims.Length; ++i)
		{
			Animation anim = anims[i];
			IEnumerator seq = null;
			switch(anim.name)
			{
			case "anime_00":
				// 光
				{
					anim.Play("anime_00");
					seq = new WaitForEndOfAnimation(anim);
				}
				break;
			case "anime_02":
				// カプセル落下
				{
					anim.Play();
					seq = new WaitForEndOfAnimation(anim);
				}
				break;
			case "anime_03":
				// 爆発＆開く
				{
					Animation ball = GetScript<Animation>("anime_05");
					AnimationState state = ball["animation"];
					// Jumps anime_05's state to its end and keeps it animating even off screen
					// before anime_03 starts 0.2 seconds later.
					state.time = state.length;
					ball.cullingType = AnimationCullingType.AlwaysAnimate;

					yield return new WaitForSeconds(0.2f);	// 爆発のタイミングに合わせる
					anim.Play();
					seq = new WaitForEndOfAnimation(anim);
				}
				break;
			case "anime_04":
				// 読み込み
				seq = new WaitForEndOfAnimation(anim, true);
				break;
			case "anime_07":
				// 魔神出現
				{
					// majin仮得
					BRARIVEL.Net.Master.MstGacha.Stepup stepup = null;
					// Takes the first step whose Progress is not in StepLot, or the last step when
					// all are; StepList must not be empty, since stepup is used without a null
					// check.
					for(int j = 0; j < m_gacha.StepList.Count; ++j)
					{
						stepup = m_gacha.StepList[j];
						if(!NetworkManager.ResponseCache.StepLot.ContainsProgressID(stepup.Progress))
						{
							break;
						}
					}
					m_majin = GetScript<UIBase>("Majin");
					m_majin.gameObject.SetActive(true);
					GetScript<Majin_Model>("Demon_Bottom2").Initialize(1, new DemonData(stepup.MajinID));
					ChangeColorOfGameObject(m_majin.gameObject, new UnityEngine.Color(0,0,0,1));

					anim.Play();
					seq = new WaitForEndOfAnimation(anim);
				}
				break;
			case "anime_08":
				// エフェクト
				break;
			}
			// The wait enumerator is stepped by hand and each Current yielded, so this coroutine
			// waits on it as if nested.
			while(null != seq)
			{
				if(!seq.MoveNext())
				{
					break;
				}
				yield return seq.Current;
			}
		}

		// 魔神出現
		m_majin.GetScript<UIButton>("render").isEnabled = true;
		EventDelegate.Add(m_majin.GetScript<UIButton>("render").onClick, ()=>
		{
			// 消す
			m_majin.GetScript<UIButton>("render").isEnabled = false;
			m_majin.GetScript<Animation>("anime_01").Play("DemonGet_motion_01");
			// 消すの待機
			StartCoroutine(Sound_Manager.SE.PlaySESequenceWithWaiting("038_demon_fadeout"));
			m_didEnd();
		});
	}

	void ChangeColorOfGameObject(UnityEngine.GameObject targetObject, UnityEngine.Color color)
	{
		// Renderers with fx_majin in their name keep their look; reading materials returns
		// per-renderer copies, so shared materials are left unchanged.
		foreach(UnityEngine.Renderer r in targetObject.GetComponentsInChildren<UnityEngine.Renderer>(true))
		{
			if(r.name.IndexOf("fx_majin") != -1)continue;	// おなら用
				foreach(UnityEngine.Material m in r.materials)
			{
				m.shader = UnityEngine.Shader.Find("Diffuse");
				m.color = color;
			}
		}
	}
}
