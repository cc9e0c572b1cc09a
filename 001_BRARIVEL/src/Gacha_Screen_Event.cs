/*
 * Plays the reveal for an event gacha pull from the cached demon list. Init picks the rank
 * visuals, adds a skip button and hides the rarity and NEW markers. It then starts ScenePlay when
 * the list holds one entry, or ScenePlay10 otherwise, and plays a sound chosen by the highest
 * rarity. Both coroutines set the rarity effects, rebuild the PartsCtrl model, wait for anime_00
 * to end, show the rarity sprite and NEW flag, and destroy the skip button. ScenePlay then opens a
 * result view per entry, while ScenePlay10 shows only the rarest entry, waits for a tap or five
 * seconds and fades out; each finishes by invoking Init's didEnd, if any.
 */
using BRARIVEL;
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gacha_Screen_Event : UIBase
{
	public GameObject[] RankRoot;
	public GameObject SSR;
	public GameObject FXRoot;

	private Majin[]                  m_majin;
	private System.Action            m_didEnd;
	private GameObject               m_render;
	private GameObject               m_rarity;
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	private GameObject m_skip;
	public void Init(GachaData gacha, System.Action didEnd = null)
	{
		m_didEnd = didEnd;

		// ダッシュ設定
		for(int i = 0; i < RankRoot.Length; ++i)
		{
			// Only the root whose index equals gacha.Rank stays active; a Rank outside 0..Length-1
			// leaves every root hidden.
			RankRoot[i].SetActive(i == gacha.Rank);
		}

		// スキップボタンの準備
		m_skip = InstantiatePrefab(gameObject, "GachaSkip");
		UIBase skip = m_skip.AddComponent<UIBase>();
		EventDelegate.Add(skip.GetScript<UIButton>("Btn_skip").onClick, () =>
		{
			// Skipping sets every state of every child Animation, inactive ones included, to its
			// length so each jumps to its last frame. The name-based StopCoroutine can cancel the
			// voice only because VoicePlay is started by name below.
			foreach(Animation anim in transform.GetComponentsInChildren<Animation>(true))
			{
				foreach(AnimationState state in anim)
				{
					state.time = state.length;
				}
			}
			Sound_Manager.SE.Stop();
			Sound_Manager.VO.Stop();
			StopCoroutine("VoicePlay");
		});

		// オプション系を非表示
		GetScript<UISprite>("new").gameObject.SetActive(false);						// NEW
		GetScript<UISprite>("Rarity_C").gameObject.SetActive(false);				// C
		GetScript<UISprite>("Rarity_HC").gameObject.SetActive(false);				// HC
		GetScript<UISprite>("Rarity_R").gameObject.SetActive(false);				// R
		GetScript<UISprite>("Rarity_SR").gameObject.SetActive(false);				// SR
		GetScript<UISprite>("Rarity_SSR").gameObject.SetActive(false);				// SSR
		SSR.gameObject.SetActive(false);	// 虹
		FXRoot.gameObject.SetActive(false);	// パーティクル

		// 再生
		if(NetworkManager.ResponseCache.GET.GetDemonList().Length == 1)
		{
			StartCoroutine(ScenePlay());
		}
		else
		{
			StartCoroutine(ScenePlay10());
		}

		// 音を鳴らす
		int rarity = GetRarity();
		if(500 <= rarity)
		{
			Sound_Manager.SE.PlaySE("032_gacha_SSR_get");
			StartCoroutine("VoicePlay", "vo_0012_204");
		}
		else if(400 <= rarity)
		{
			Sound_Manager.SE.PlaySE("050_gacha_SR_get");
			StartCoroutine("VoicePlay", "vo_0012_203");
		}
		else if(300 <= rarity)
		{
			Sound_Manager.SE.PlaySE("031_gacha_R_get");
			StartCoroutine("VoicePlay", "vo_0012_203");
		}
		else
		{
			Sound_Manager.SE.PlaySE("030_gacha_get");
		}
	}

	IEnumerator VoicePlay(string name)
	{
		// The voice starts 7.3 seconds after Init; skipping before then stops this coroutine, so
		// Play is never reached.
		yield return new WaitForSeconds(7.3f);
		Sound_Manager.VO.Play(name);
	}

	IEnumerator ScenePlay()
	{
		BRARIVEL.Net.ResGet.GetCatalogItem[] catalogData = NetworkManager.ResponseCache.GET.GetDemonList();
		for(int i = 0; i < catalogData.Length; ++i)
		{
			BRARIVEL.Net.ResGet.GetCatalogItem catalog = catalogData[i];
			BRARIVEL.DemonData demon = new BRARIVEL.DemonData(catalog.CN, 1);
			// 排出演出開始
			if(500 <= demon.Rarity)
			{ SSR.gameObject.SetActive(true); FXRoot.gameObject.SetActive(true); GetScript<Animation>("anime_00").Play("GachaEvent_01"); }
			else if(400 <= demon.Rarity)
			{ SSR.gameObject.SetActive(true); GetScript<Animation>("anime_00").Play("GachaEvent_SR"); }
			else if(300 <= demon.Rarity)
			{ SSR.gameObject.SetActive(true); GetScript<Animation>("anime_00").Play("GachaEvent_R"); }
			else
			{ GetScript<Animation>("anime_00").Play("GachaEvent_01"); }

			// After PartsCtrl is deactivated, this loop resumes only once something outside this
			// method switches it back on; nothing here reactivates it.
			GetScript<MajinModelCtrl>("PartsCtrl").gameObject.SetActive(false);
			while(GetScript<MajinModelCtrl>("PartsCtrl").gameObject.activeSelf == false)
			{
				yield return null;
			}
			bool bWait = true;
			GetScript<MajinModelCtrl>("PartsCtrl").PlayMajinParts(demon, "2DUI", true, true, () =>
			{
				bWait = false;
			});
			while(bWait)
			{
				yield return null;
			}
			GetScript<MajinModelCtrl>("PartsCtrl").PlayAnim(EMajinMotionType.eWait2);
			// The rarity markers stay hidden until anime_00 has finished or been skipped to its
			// end.
			while(GetScript<Animation>("anime_00").isPlaying)
			{
				yield return null;
			}
			// 悪
			GetScript<MajinModelCtrl>("PartsCtrl").transform.localScale = new Vector3(100,100,100);
			// パーティクルだけ点滅
			{
				// Listed particle systems keep their current state; every other one, inactive ones
				// included, is switched off.
				ParticleSystem[] obj = transform.GetComponentsInChildren<ParticleSystem>(true);
				for(int j=0; j< obj.Length; ++j)
				{
					ParticleSystem part = obj[j];
					switch(part.name)
					{
					case "fx_set":				break;
					case "fx_majin_smoke_01":	break;
					case "Scale_320":			break;
					case "fx_majin_smoke_L":	break;
					case "fx_majin_smoke_R":	break;
					case "fx_majin_smoke_02":	break;
					default: part.gameObject.SetActive(false); break;
					}
				}
			}

			// レアリティ判定
			GetScript<UISprite>("Rarity_C").gameObject.SetActive(demon.Rarity == 100);
			GetScript<UISprite>("Rarity_HC").gameObject.SetActive(demon.Rarity == 200);
			GetScript<UISprite>("Rarity_R").gameObject.SetActive(demon.Rarity == 300);
			GetScript<UISprite>("Rarity_SR").gameObject.SetActive(demon.Rarity == 400);
			GetScript<UISprite>("Rarity_SSR").gameObject.SetActive(demon.Rarity == 500);
			GetScript<UISprite>("new").gameObject.SetActive(catalog.NEW != 0);
			// スキップボタンを削除
			Destroy(m_skip);

			// ここでリザルト画面を表示する！
			bool end = true;
			// The next entry plays only after this result view calls back, so the loop advances
			// one demon per closed view.
			GameObject view = InstantiatePrefab(gameObject, "Gacha_View_ResultMajinData");
			Gacha_View_ResultMajinData result = view.GetComponent<Gacha_View_ResultMajinData>();
			result.Init(demon, () =>
			{
				end = false;
			});

			while(end)
			{
				yield return null;
			}
		}
		if(m_didEnd != null)
		{
			m_didEnd.Invoke();
		}
	}
	
	/// <summary>
	/// Pairs a catalog entry with its DemonData so sorting by rarity keeps each entry's NEW flag
	/// with it.
	/// </summary>
	public class PickupData
	{
		public BRARIVEL.Net.ResGet.GetCatalogItem	CatalogData;
		public BRARIVEL.DemonData					DemonData;
		public PickupData(
			BRARIVEL.Net.ResGet.GetCatalogItem catalogData,
			BRARIVEL.DemonData demonData
		)
		{
			CatalogData = catalogData;
			DemonData = demonData;
		}
	}

	IEnumerator ScenePlay10()
	{
		// ピックアップ男
		PickupData pickup = GetPickupDemon();
		BRARIVEL.Net.ResGet.GetCatalogItem catalog = pickup.CatalogData;
		BRARIVEL.DemonData majin = pickup.DemonData;
		// 排出演出開始
		if(500 <= majin.Rarity)
		{ SSR.gameObject.SetActive(true); FXRoot.gameObject.SetActive(true); GetScript<Animation>("anime_00").Play("GachaEvent_01"); }
		else if(400 <= majin.Rarity)
		{ SSR.gameObject.SetActive(true); GetScript<Animation>("anime_00").Play("GachaEvent_SR"); }
		else if(300 <= majin.Rarity)
		{ SSR.gameObject.SetActive(true); GetScript<Animation>("anime_00").Play("GachaEvent_R"); }
		else
		{ GetScript<Animation>("anime_00").Play("GachaEvent_01"); }

		GetScript<MajinModelCtrl>("PartsCtrl").gameObject.SetActive(false);
		while(GetScript<MajinModelCtrl>("PartsCtrl").gameObject.activeSelf == false)
		{
			yield return null;
		}
		bool bWait = true;
		GetScript<MajinModelCtrl>("PartsCtrl").PlayMajinParts(majin, "2DUI", true, true, () =>
		{
			bWait = false;
		});
		while(bWait)
		{
			yield return null;
		}
		GetScript<MajinModelCtrl>("PartsCtrl").PlayAnim(EMajinMotionType.eWait2);
		while(GetScript<Animation>("anime_00").isPlaying)
		{
			yield return null;
		}
		// 悪
		GetScript<MajinModelCtrl>("PartsCtrl").transform.localScale = new Vector3(100,100,100);
		// パーティクルだけ点滅
		{
			// Unlike ScenePlay, the listed smoke and scale systems are switched on, fx_set keeps
			// its state and all others are switched off.
			ParticleSystem[] obj = transform.GetComponentsInChildren<ParticleSystem>(true);
			for(int j=0; j< obj.Length; ++j)
			{
				ParticleSystem part = obj[j];
				switch(part.name)
				{
				case "fx_set":				break;
				case "fx_majin_smoke_01":	part.gameObject.SetActive(true); break;
				case "Scale_320":			part.gameObject.SetActive(true); break;
				case "fx_majin_smoke_L":	part.gameObject.SetActive(true); break;
				case "fx_majin_smoke_R":	part.gameObject.SetActive(true); break;
				case "fx_majin_smoke_02":	part.gameObject.SetActive(true); break;
				default: part.gameObject.SetActive(false); break;
				}
			}
		}

		// レアリティ判定
		GetScript<UISprite>("Rarity_C").gameObject.SetActive(majin.Rarity == 100);
		GetScript<UISprite>("Rarity_HC").gameObject.SetActive(majin.Rarity == 200);
		GetScript<UISprite>("Rarity_R").gameObject.SetActive(majin.Rarity == 300);
		GetScript<UISprite>("Rarity_SR").gameObject.SetActive(majin.Rarity == 400);
		GetScript<UISprite>("Rarity_SSR").gameObject.SetActive(majin.Rarity == 500);
		GetScript<UISprite>("new").gameObject.SetActive(catalog.NEW != 0);
		// スキップボタンを削除
		Destroy(m_skip);

		// 入力されるまで待機
		float delta = 0.0f;
		// Waits for a left click or five seconds of summed frame time, e.g. about 300 frames at 60
		// fps.
		while(true)
		{
			if(Input.GetMouseButtonDown(0)){break;}
			delta += Time.deltaTime;
			if(5.0f <= delta){break;}
			yield return null;
		}
		// ブラックアウト
		MonoSingleton<FadeManager>.instance.FadeOutTpye(1.0f, new UnityEngine.Color(1.0f,1.0f,1.0f,1.0f), EFadeType.eFADE_NONE);
		while(MonoSingleton<FadeManager>.instance.IsFade())
		{
			yield return null;
		}
		// 終了
		if(m_didEnd != null)
		{
			m_didEnd.Invoke();
		}
	}

	IEnumerator BreakSE(string name)
	{
		// One frame is skipped before polling; the glass SE plays once the named particle system's
		// object is active.
		yield return null;
		while(!GetScript<ParticleSystem>(name).gameObject.activeSelf)
		{
			yield return null;
		}
		Sound_Manager.SE.PlaySE("162_glass_break");
	}
	/// <summary>
	/// True when any entry has rarity 300 or more; false for an empty list.
	/// </summary>
	bool IsSSR()
	{
		BRARIVEL.Net.ResGet.GetCatalogItem[] catalogData = NetworkManager.ResponseCache.GET.GetDemonList();
		foreach(BRARIVEL.Net.ResGet.GetCatalogItem catalog in catalogData)
		{
			BRARIVEL.DemonData const_demon = new BRARIVEL.DemonData(catalog.CN, 1);
			if(const_demon.Rarity >= 300)return true;
		}
		return false;
	}
	/// <summary>
	/// Returns the highest rarity, or 0 for an empty list, e.g. 100, 400, 300 gives 400.
	/// </summary>
	int GetRarity()
	{
		int ret = 0;

		BRARIVEL.Net.ResGet.GetCatalogItem[] catalogData = NetworkManager.ResponseCache.GET.GetDemonList();
		foreach(BRARIVEL.Net.ResGet.GetCatalogItem catalog in catalogData)
		{
			BRARIVEL.DemonData const_demon = new BRARIVEL.DemonData(catalog.CN, 1);
			if(ret >= const_demon.Rarity)continue;
			ret = const_demon.Rarity;
		}
		return ret;
	}
	PickupData GetPickupDemon()
	{
		List<PickupData> m_datas = new List<PickupData>();
		BRARIVEL.Net.ResGet.GetCatalogItem[] catalogData = NetworkManager.ResponseCache.GET.GetDemonList();
		foreach(BRARIVEL.Net.ResGet.GetCatalogItem catalog in catalogData)
		{
			BRARIVEL.DemonData const_demon = new BRARIVEL.DemonData(catalog.CN, 1);
			m_datas.Add(new PickupData(catalog, const_demon));
		}
		// Sorts by descending rarity, e.g. 300, 500, 100 becomes 500, 300, 100. List.Sort is
		// unstable, so which of several equal top rarities is returned is not fixed. An empty list
		// makes the index below throw.
		m_datas.Sort((a,b)=>
		{
			return b.DemonData.Rarity - a.DemonData.Rarity;
		});
		return m_datas[0];
	}
}
