/*
 * Drives one mission panel that shows either a MissionInfo or an Epilouge entry, switching child
 * widgets on and off by path and filling their labels. Init places it at x 820, y 70 and wires its
 * first child button to slide it left by 350 and back with a 0.2 second TweenPosition, while
 * InitForHome sets it at the origin and forwards clicks instead. Each SetTokumData overload stores
 * its data and callback, and the click handlers later hand that stored data back through the
 * callback.
 */
using UnityEngine;
using BRARIVEL.Net.Master;
using static BRARIVEL.Net.ResActv;
using BRARIVEL.UI.Utility;
using System;
using BRARIVEL;

public class Tokumu : UIBase
{
	public UILabel m_number;

	public UILabel m_title;

	public UILabel m_stars_lab;

	public UILabel m_money;

	public UILabel m_jyouhou;

	public UILabel[] m_majin;

	private MissionInfo m_missionInfo;

	private TweenPosition m_tween;

	private Action<Epilouge> m_didTapepilouge;

	/// <summary>
	/// POSITION reads m_tokumuX during static initialization, which runs in text order, so
	/// m_tokumuX must stay declared above it or POSITION.x would become 0.
	/// </summary>
	private static float m_tokumuX = 820F;
	private static Vector3 POSITION = new Vector3(m_tokumuX, 70, 0);
	private static float m_tokumuXOffset = 350;

	public MissionInfo MissionInfo
	{
		get { return m_missionInfo; }
	}

	private Epilouge m_epilouge;

	void Start()
	{

	}

	public void InitForHome(Action<MissionInfo> act)
	{
		transform.localPosition = new Vector2(0, 0);
		// Set replaces whatever handlers the button named like this object already has, so calling
		// this again does not stack clicks.
		EventDelegate.Set(GetScript<UIButton>(name).onClick, () =>
		{
			act(m_missionInfo);
		});
	}

	// 初期化
	public void Init()
	{
		gameObject.SetActive(true);
		transform.localPosition = POSITION;

		// ボタンイベント
		var btns = GetComponentsInChildren<UIButton>(true);
		// The search includes inactive children and this object itself, so btns[0] is the first
		// UIButton found; at least one must exist or the indexing throws.
		EventDelegate.Set(btns[0].onClick, OnClickForTokumu);
		
		// A panel is added only when missing, with its depth raised by 100 so it draws above
		// panels at lower depth.
		if(GetComponent<UIPanel>() == null)
		{
			var panel = gameObject.AddComponent<UIPanel>();
			panel.depth += 100;
		}
	}

	// 特務表示非表示
	private void OnClickForTokumu()
	{
		if(UITweener.current != null)
		{
			return ;
		}

		// At rest x equals 820, so the panel slides to 820 - 350 = 470; from any other x it slides
		// back to 820, keeping y at 70 both ways.
		if(Mathf.Approximately(m_tokumuX, transform.localPosition.x))
		{
			if(GetComponent<TweenPosition>() == null)
			{
				// The tween is created only when the object has none; otherwise the existing one is
				// reused.
				m_tween = gameObject.AddComponent<TweenPosition>();
			}
			else
			{
				m_tween = GetComponent<TweenPosition>();
			}

			TweenPosition.Begin(m_tween.gameObject, 0.2F, new Vector3(m_tokumuX - m_tokumuXOffset, POSITION.y, 0));
		}
		else
		{
			// This branch tweens through m_tween as stored by the slide-out branch above.
			TweenPosition.Begin(m_tween.gameObject, 0.2F, new Vector3(m_tokumuX, POSITION.y, 0));
		}
	}

	private Action<MissionInfo> didTapTokumu;

	private void OnClickUnlockTokumu()
	{
		if(didTapTokumu != null)
		{
			didTapTokumu(m_missionInfo);
		}
	}
	private void OnClickEpilouge()
	{
		if(m_didTapepilouge != null)
		{
			m_didTapepilouge(m_epilouge);
		}
	}

	private void DidTapEventReward()
	{
		PopupEventMission popup = PopupManager.Create<PopupEventMission>("PopupEventMission");
		popup.Init(m_missionInfo, null);
	}

	public void TokumOff()
	{
		gameObject.SetActive(false);
	}

	public void SetTokumData(Epilouge epi, Action<Epilouge> act)
	{
		m_epilouge = epi;
		m_didTapepilouge = act;
		m_title.text = epi.NAME;
		GetScript<Transform>("event_name_set").gameObject.SetActive(true);
		GetScript<Transform>("Lab_03_stars").gameObject.SetActive(false);
		GetScript<Transform>("Lab_04_AP").gameObject.SetActive(false);
		GetScript<Transform>("Lab_05_battle").gameObject.SetActive(false);
		GetScript<Transform>("Lab_01_number").gameObject.SetActive(false);
		GetScript<UISprite>("icon_new/home_info").gameObject.SetActive(false);
		GetScript<UILabel>("event_name_set/label_05").gameObject.SetActive(true);
		GetScript<Transform>("sprite_set/03").gameObject.SetActive(true);
		// DateTime.Parse throws on text it cannot parse; the result shows year, month and day
		// without leading zeros plus 24-hour time.
		GetScript<UILabel>("Lab_07_limit/score_none").text = DateTime.Parse(epi.CLOSE_DATE).ToString("yyyy年M月d日 HH:mm");
		// Clicks now report the stored Epilouge; m_missionInfo keeps any value set earlier.
		EventDelegate.Set(GetScript<UIButton>(this.name).onClick, OnClickEpilouge);
	}


    public void SetTokumData(MissionInfo tmp, Action<MissionInfo> act)
	{
		didTapTokumu = act;
		m_missionInfo = tmp;
		m_title.text = tmp.MissionName;
		GetScript<Transform>("Lab_03_stars").gameObject.SetActive(true);
		GetScript<Transform>("Lab_04_AP").gameObject.SetActive(true);
		GetScript<Transform>("Lab_05_battle").gameObject.SetActive(true);
		GetScript<Transform>("Lab_01_number").gameObject.SetActive(true);

		// 敵の情報を設置
		GetScript<UILabel>("Lab_03_stars").text = tmp.LevelText;
		GetScript<UISprite>("Lab_03_stars/star").fillAmount = tmp.LevelStar;
		for(var i = 0; i < 3; i++)
		{
			// Slots are cleared first so a reused panel does not keep names or rarity sprites from
			// a longer earlier list; m_majin needs at least three entries.
			m_majin[i].text = string.Empty;
			GetScript<UISprite>("Lab_06_majin_" + (i+1).ToString("d2") + "/icon_rarity").spriteName = string.Empty;
		}
		if(tmp.DemonAppearance != null)
		{
			// At most three enemies are shown; extra entries are ignored and slots past the list
			// stay blank.
			for(var i = 0; i < 3 && i < tmp.DemonAppearance.Count; i++)
			{
				m_majin[i].text = tmp.DemonAppearance[i].Name;
				GetScript<UISprite>("Lab_06_majin_" + (i+1).ToString("d2") + "/icon_rarity").spriteName = tmp.DemonAppearance[i].AssetRarityName;
			}
		}

		GetScript<UILabel>("battle_01").text = tmp.BattleTimes.ToString();
		GetScript<UILabel>("Lab_01_number/score_01").text = tmp.ChapterString;
		GetScript<UILabel>("Lab_01_number/score_02").text = tmp.SectionString;
		// Both score labels are filled but hidden here; only the Weekly case shows score_02 again.
		GetScript<UILabel>("Lab_01_number/score_01").gameObject.SetActive(false);
		GetScript<UILabel>("Lab_01_number/score_02").gameObject.SetActive(false);

		for(var i = 0; i < 4; i++)
		{
			// Hides sprite_set/00 through sprite_set/03 so each case below can show just its own
			// sprite.
			GetScript<Transform>("sprite_set/0" + i).gameObject.SetActive(false);
		}

		// Starts from the unlocked look; a locked Weekly mission flips both of these.
		GetScript<Transform>("03_lock").gameObject.SetActive(false);
		GetScript<Transform>("anime/set").gameObject.SetActive(true);

		switch(tmp.Type)
		{
		// Weekly missions route clicks to the stored callback even when locked; locking only
		// changes what is shown.
		case TokumTypeResource.TypeResource.Weekly:
			GetScript<UILabel>("Lab_01_number/score_02").gameObject.SetActive(true);
			GetScript<Transform>("sprite_set/02").gameObject.SetActive(true);
			EventDelegate.Set(GetScript<UIButton>(this.name).onClick, OnClickUnlockTokumu);
			if(!tmp.IsUnlock)
			{
				GetScript<Transform>("03_lock").gameObject.SetActive(true);
				GetScript<Transform>("anime/set").gameObject.SetActive(false);
				GetScript<Transform>("sprite_set/02").gameObject.SetActive(false);
			}
			break;

		// This branch sets no click handler, so the button keeps whatever was set on it before.
		case TokumTypeResource.TypeResource.ShuShuyou:
			case TokumTypeResource.TypeResource.YojinBukase:
			GetScript<UISprite>("set/clear").gameObject.SetActive(tmp.IsClear);
			GetScript<Transform>("sprite_set/01").gameObject.SetActive(true);
			break;

		default:
			// A default-type mission that is not IsAkahuda gets no extra widgets and no click
			// handler here.
			if(tmp.IsAkahuda)
			{
				GetScript<Transform>("sprite_set/03").gameObject.SetActive(true);
				// The type's remainder by 400 picks the event label, e.g. type 403 gives 3 and
				// shows event_name_set/label_03.
				int num = (int)tmp.Type % 400;
				GetScript<Transform>("event_name_set/label_" + num.ToString("d2")).gameObject.SetActive(true);
				EventDelegate.Set(GetScript<UIButton>(this.name).onClick, OnClickUnlockTokumu);
				EventDelegate.Set(GetScript<UIButton>("Btn_mission").onClick, DidTapEventReward);
				GetScript<UILabel>("Lab_07_limit/score_none").text = tmp.LimitText;
				GetScript<UISprite>("set/clear").gameObject.SetActive(tmp.IsClear);
			}
			break;
		}

		// フラグの設置
		GetScript<UISprite>("icon_new/home_info").gameObject.SetActive(true);
		// The new icon stays active either way; a non-first try only blanks its sprite name.
		if(tmp.IsFirstTry)
		{
			GetScript<UISprite>("icon_new/home_info").spriteName = "home_info";
		}
		else
		{
			GetScript<UISprite>("icon_new/home_info").spriteName = string.Empty;
		}

		// APの設置
		GetScript<UILabel>("AP_01").text = tmp.AP.ToString();
	}

	static public bool IsTeito(int type)
	{
		return type == TokumTypeResource.TypeResource.Teito;
	}

	static public bool IsManshu(int type)
	{
		return type == TokumTypeResource.TypeResource.Manshu;
	}
}
