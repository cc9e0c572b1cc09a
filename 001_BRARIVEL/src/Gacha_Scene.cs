/*
 * Drives the gacha scene and wraps gacha master data. Init hides the loading fade and starts the
 * BGM. It opens the step-up screen for the suspended gacha's CN when the last gacha response
 * carries suspend data, and the top screen otherwise. The static UpdateScreen_ methods swap the
 * current screen and pass callbacks that lead onward: Event goes to ResultList or Top, and
 * ResultList and Stepup go to Top. GachaData holds either a Basic or a Stepup master entry and
 * answers type, rank, texts and open state for both kinds.
 */
using UnityEngine;
using System.Collections;

using BRARIVEL.Net;
using static BRARIVEL.Net.ResGacha;
using BRARIVEL.Net.Master;
using static BRARIVEL.Net.Master.MstGacha;
using BRARIVEL;

public class Gacha_Scene : SceneBase
{

	override public void Init(Hashtable option = null)
	{
		// NOW LOADING非表示
		FadeManager.instance.FadeIn(EFadeType.eFADE_NONE);
		
		// BGM再生
		Sound_Manager.BGM.Play(EBGMKind.eMAJINKA, 0.5f, true);

		// 直前にキャラ召喚したか
		if(NetworkManager.RecentResponseCache.GACHA == null)
		{
			UpdateScreen_Top();
		}
		// ステップアップガチャ中断情報あり
		else if( NetworkManager.RecentResponseCache.GACHA.SUSPEND != null )
		{
			// つづき要請 Gacha_Screen_Stepup にデータ渡し
			// まだガチャ結果を見ていなかったら。

			Suspend suspend = NetworkManager.ResponseCache.GACHA.SUSPEND;
			// The suspended gacha's CN picks its step-up master entry, which is wrapped in a
			// GachaData for the step-up screen.
			Stepup data = MasterDataManager.SharedInstance.Cache.GACHA.GetStepupDataFromCN(suspend.GACHA_CN);
			UpdateScreen_Stepup(new GachaData(data));

		}
		// それ以外（普通のガチャのトップ遷移）
		else
		{
			// 単純にガチャのトップへ向かう
			UpdateScreen_Top();

		}
	}

	public static void UpdateScreen_Top(GachaData gacha = null)
	{
		GameObject screen = SceneBase.SharedInstance.UpdateScreen("Gacha_Screen_Top");
		screen.GetComponent<Gacha_Screen_Top>().Init(gacha);
	}
	
	public static void UpdateScreen_Event(GachaData gacha)
	{
		GameObject screen = SceneBase.SharedInstance.UpdateScreen("Gacha_Screen_Event");
		screen.GetComponent<Gacha_Screen_Event>().Init(gacha, delegate
		{
			// When the event screen finishes, a single received demon returns straight to the top,
			// while more than one goes through the result list first.
			if (NetworkManager.ResponseCache.GET.GetDemonList ().Length == 1) {
				UpdateScreen_Top (gacha);
			} else {
				UpdateScreen_ResultList (gacha);
			}

		});
	}

	public static void UpdateScreen_ResultList(GachaData gacha)
	{
		GameObject screen = SceneBase.SharedInstance.UpdateScreen("Gacha_Screen_ResultList");
		screen.GetComponent<Gacha_Screen_ResultList>().Init (delegate {
			UpdateScreen_Top(gacha);
		});
	}

	public static void UpdateScreen_Stepup (GachaData gacha)
	{
		GameObject screen = SceneBase.SharedInstance.UpdateScreen("Gacha_Screen_Stepup");
		screen.GetComponent<Gacha_Screen_Stepup>().Init (gacha, delegate {
			UpdateScreen_Top(gacha);
		});
	}

}


/// <summary>
/// Callers must pass a non-null object, since GetType is called on it. A Basic or Stepup gets real
/// values; any other type gives Type 0, empty texts and IsOpen true.
/// </summary>
public class GachaData
{
	// ガチャの種類（Typeの値）
	public enum GACHA_TYPE
	{
		eStep = 2,
		eMythology = 3,
		eMajin = 4,
	}

	// BasicData, StepupDataのどっちかを格納します
	object m_data;
	
	// APIから降ってきた情報全般
	public object Info;
	
	// どこのリストのものか
	public int Index;
	
	public Gacha_ListItem_TopButton TabObject;
	public Gacha_ListItem_TopCapsule CapObject;
	
	public GachaData(object gachaData)
	{
		m_data = gachaData;
	}
	
	public object MstData {
		get { return m_data; }
	}

	/// <summary>
	/// A Basic entry reports its own TYPE, and a Stepup always reports 2, which matches eStep.
	/// </summary>
	public int Type
		{
		get
		{
			if(IsBasic)
			{
				return BasicData.TYPE;
			}
			else if(IsStepup)
			{
				return 2;
			}
			else
			{
				return 0;
			}
		}
	}
	
	
	// イベント用のタブで使用するランク
	public int Rank
	{
		// Example: a Stepup has Type 2, so its rank is 3. A Basic with TYPE 4 gets 1, and an
		// unlisted type such as 0 gets 2.
		get
		{
			if(Type == 1)
			{
				return 0;
			}
			else if(Type == 2)
			{
				return 3;
			}
			else if(Type == 3)
			{
				return 3;
			}
			else if(Type == 4)
			{
				return 1;
			}
			else
			{
				return 2;
			}
		}
	}
	
	// URL
	public string URL
	{
		get
		{
			if(IsBasic)
			{
				if(BasicData.URL != null)
				{
					return BasicData.URL;
				}
			}
			else if(IsStepup)
			{
				if(StepupData.URL != null)
				{
					return StepupData.URL;
				}
			}
			// Also reached when the matching field is null, so callers never receive null.
			return string.Empty;
		}
	}
	
	// バナー
	public string Banner
	{
		get
		{
			if(IsBasic)
			{
				if(BasicData.BANNER != null)
				{
					return BasicData.BANNER;
				}
			}
			else if(IsStepup)
			{
				if(StepupData.BANNER != null)
				{
					return StepupData.BANNER;
				}
			}
			return string.Empty;
		}
	}
	
	// 開放されているか
	public bool IsOpen
	{
		get {

			// Only types 2 and 3 are gated; every other type counts as open. A gated entry needs
			// the cached ACTV response: a Basic is checked by IsOpenGacha, a Stepup by
			// IsOpenGachastep.
			if(Type != 2 && Type != 3)
			{
				return true;
			}
			else
			{
				if(NetworkManager.ResponseCache.ACTV == null)
				{
					return false;
				}

				if(IsBasic)
				{
					return NetworkManager.ResponseCache.ACTV.IsOpenGacha(BasicData.CN);
				}
				else if(IsStepup)
				{
					return NetworkManager.ResponseCache.ACTV.IsOpenGachastep(StepupData.CN);
				}
			}
			return false;
		}
	}

	public bool IsBasic
	{
		// Uses exact type comparison, so a subclass of Basic would not count as basic.
		get { return ( m_data.GetType() == typeof(Basic) ); }
	}
	
	public bool IsStepup
	{
		get { return ( m_data.GetType() == typeof(Stepup) ); }
	}
	

	public Basic BasicData
	{
		get { return m_data as Basic; }
	}
	
	public Stepup StepupData
	{
		get { return m_data as Stepup; }
	}

	// ステップ一覧（同じCNのステップアップ）
	public System.Collections.Generic.List<Stepup> StepList
	{
		get
		{
			// Builds a new list on each read from all master step-up rows that share this entry's
			// CN, keeping their master order.
			return new System.Collections.Generic.List<Stepup>(System.Array.FindAll(MasterDataManager.SharedInstance.Cache.GACHA.STEPUP, (Stepup step) => { return step.CN == StepupData.CN; }));
		}
	}
	
	// 名称
	public string Name
	{
		get
		{
			if(IsBasic)
			{
				return BasicData.NAME;
			}
			else if(IsStepup)
			{
				return StepupData.NAME;
			}
			else
			{
				return string.Empty;
			}
		}
	}
	
	// 詳細	
	public string Detail
	{
		get
		{
			if(IsBasic)					return BasicData.DETAIL;
			else if(IsStepup)				return StepupData.DETAIL;
			else							return string.Empty;
		}
	}

}
