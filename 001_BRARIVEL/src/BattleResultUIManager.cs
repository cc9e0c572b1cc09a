/*
 * Runs the battle result screen. It fills reward labels and a list of drop cells from the cached
 * GET response, animates the rank experience gauge frame by frame, and then takes the player
 * through the drops, new-item popups and a rank-up popup before playing the out animation. One of
 * ChangeNormalResult, ChangeCoopResult or ChangePvPResult has to run first, because they choose
 * which label array, slider array, grid and rank label the other methods write to. SetResultExp
 * seeds the gauge state: start point, target point, span and number of rank-ups. Update then calls
 * ExpGaugeAnimation each frame, once the intro animation and any fortune banner have finished.
 * Each EndResult call checks the flags set by earlier stages and moves the screen on to the next
 * stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL;

public class BattleResultUIManager : UIBase
{
	/// <summary>
	/// Values index m_updateTextLabelArray, so their order must match the label order in
	/// m_resultLabel, m_coopResultLabel and m_pvpResultLabel. SetResultLabel ignores a value past
	/// an array's length.
	/// </summary>
	public enum EResultLabel
	{
		eADD_GOLD,
		eTOTAL_GOLD,
		eADD_EXP,
		eTOTAL_EXP,
		eMAIN_RANK,
		eADD_KOUKEN,
		eTOTAL_KOUKEN,
	}

	/// <summary>
	/// Indexes into m_expSlider: slot 0 is the experience bar and slot 1 the effect bar shown while
	/// the gauge fills. SetExpGauge gives both the same value.
	/// </summary>
	public enum EResultSlider
	{
		eMAIN_EXP,
		eMAIN_EFFECT,
	}


	/// <summary>
	/// Label set written by SetResultLabel. It is assigned only by ChangeNormalResult,
	/// ChangeCoopResult or ChangePvPResult, so one of them must run before any label is set.
	/// </summary>
	private UILabel[]	 m_updateTextLabelArray;

	public UILabel[]	 m_resultLabel;
	public UILabel[]	 m_coopResultLabel;
	public UILabel[]	 m_pvpResultLabel;


	public AnimationController	m_anim;
	public GameObject	m_dropItemGrid;

	public GameObject	m_dropItemNoItemLabel;
	public GameObject	m_addStatusWindow;
	public GameObject	m_itemWindow;

	/// <summary>
	/// The Change*Result methods replace this with the mode's own slider array. It needs at least
	/// two entries, because EResultSlider indexes it.
	/// </summary>
	public UISlider[]	m_expSlider;
	public GameObject	m_coopStatusWindow;
	public GameObject	m_pvpStatusWindow;
	public GameObject	m_coopRankUpEff;
	public GameObject	m_pvpRankUpEff;

	/// <summary>
	/// ChangePvPResult and ChangeCoopResult copy these into m_dropItemGrid and
	/// m_dropItemNoItemLabel, so SetResultGetItem fills that mode's own list.
	/// </summary>
	public GameObject	m_dropItemGrid_Pvp;
	public GameObject 	m_dropItemNoItemLabel_Pvp;
	public GameObject	m_dropItemGrid_Coop;
	public GameObject 	m_dropItemNoItemLabel_Coop;

	public UISlider[]	m_advExpSlider;
	public UISlider[]	m_coopExpSlider;
	public UISlider[]	m_pvpExpSlider;

	public UILabel m_rankLabel;
	public UILabel m_coopRankLabel;
	public UILabel m_pvpRankLabel;

	/// <summary>
	/// Current gauge fill in experience points within the rank shown. It is a float so MoveTowards
	/// can advance it by fractions each frame.
	/// </summary>
	private float m_tempRankPoint;
	/// <summary>
	/// Target fill within the final rank, left after SetResultExp subtracts every whole rank span.
	/// </summary>
	private int m_tempNextRankPoint;
	/// <summary>
	/// Experience span of the rank shown, used as the gauge maximum. It is zero at the top rank.
	/// </summary>
	private int m_rankUpPoint;
	/// <summary>
	/// Rank-ups still to animate. ExpGaugeAnimation decrements it each time the gauge reaches full.
	/// </summary>
	private int m_loopNum;
	//tempRank = img_rank ? nextTempRank=gauge_rank
	private int m_tempRank;
	/// <summary>
	/// Final rank after all rank-ups. Skip jumps the label straight to it.
	/// </summary>
	private int m_tempNextRank;
	/// <summary>
	/// Set when the gauge has finished, either by ExpGaugeAnimation or by Skip. EndResult waits on
	/// it before revealing drops.
	/// </summary>
	private bool m_isGaugeUpEnd;
	/// <summary>
	/// Set when the gauge is full. The next ExpGaugeAnimation call then starts RankUp instead of
	/// filling.
	/// </summary>
	private bool m_isRankUp;
	/// <summary>
	/// Guard that lets only one RankUp coroutine run, even though ExpGaugeAnimation starts one
	/// every frame while m_isRankUp is set.
	/// </summary>
	private bool m_isRunning;
	/// <summary>
	/// Once Skip sets this, Update stops animating the gauge.
	/// </summary>
	private bool m_isSkip;
	public GameObject	m_rankUpEff;
	public GameObject	m_rankBarEff;

	/// <summary>
	/// Experience points per second passed to MoveTowards. For example, 25 at 60 frames per second
	/// is about 0.42 points per frame.
	/// </summary>
	public float m_gaugeSpeed = 25.0f;
	public GameObject	 m_newGetWindowPrefab;

	//　ドロップアイテムリスト
	private List<BattleUIResultGetItem> m_dropItemList = new List<BattleUIResultGetItem>();
	/// <summary>
	/// Cells flagged new that still wait for their detail popup, at most one per catalog number.
	/// </summary>
	private Queue<BattleUIResultGetItem> m_dropNewItemList = new Queue<BattleUIResultGetItem>();
	/// <summary>
	/// Catalog numbers already queued, used to keep duplicates out of m_dropNewItemList.
	/// </summary>
	private List<int> m_dropNewItemIDList = new List<int>();

	/// <summary>
	/// When set, it is destroyed after 0.1 s and cleared, both in DispNewItemWindow and in
	/// EndResult's final stage before the out animation.
	/// </summary>
	private GameObject m_newGetWindowObj;
	/// <summary>
	/// Set when the drop reveal has started, so EndResult does not start it twice.
	/// </summary>
	private bool m_isDispDrop = false;
	/// <summary>
	/// Set once every drop cell has been opened. It gates the new-item stage.
	/// </summary>
	private bool m_isFinishDispDrop = false;
	private bool m_isFinishDispNewItemWindow = false;
	/// <summary>
	/// Tracks the looping gauge sound, so Sound_Manager.SE.Stop is called only while it plays.
	/// </summary>
	private bool m_isPlaySound = false;

	public bool m_dbgAddGauge = false;

	//ランクアップポップアップ
	private bool m_PopUpEnd = true;
	/// <summary>
	/// EndResult shows the rank-up popup when this differs from m_CurrentRank. RankUp and Skip move
	/// m_CurrentRank forward.
	/// </summary>
	private int m_PreRank = 0;
	private int m_CurrentRank = 0;

	/// <summary>
	/// Cleared when the rank-up popup opens, so it opens only once.
	/// </summary>
	private bool m_DispPopUp = true;

	/// <summary>
	/// True while a new-item detail popup is open. The popup's close callbacks in DidTapAction and
	/// DidTapActionPart clear it.
	/// </summary>
	private bool m_isWaitDispNewItemWindow = false;
	private bool isOnBtn = false;
	/// <summary>
	/// Set when the out animation plays. IsEnd returns it, and it stops Update.
	/// </summary>
	private bool m_bEnd = false;

	//マジン運勢
	private bool isEndUranai = true;

	/// <summary>
	/// The gauge only moves after the intro animation ends and no fortune banner is showing. It
	/// stops once m_bEnd or m_isSkip is set.
	/// </summary>
	void Update()
	{
		if (!m_anim.IsAnimationEnd())
			return;

		if (!isEndUranai)
			return;

		if (!IsEnd())
		{
			if (!m_isSkip)
			{
				ExpGaugeAnimation();
			}
		}
	}

	/// <summary>
	/// Clears the new-item queue but not m_dropItemList, so a second call adds more cells to the
	/// existing list.
	/// </summary>
	public void SetResultGetItem()
	{
		m_dropNewItemList.Clear();
		m_dropNewItemIDList.Clear();

		// ドロップアイテム
		int dropItemNum = 0;
		int dropKoukenNum = 0;
		// Nothing is built when the GET response cache is null.
		BRARIVEL.Net.ResGet getData = BRARIVEL.Net.NetworkManager.ResponseCache.GET;
		if (getData != null)
		{
			foreach (BRARIVEL.Net.ResGet.GetItem getItem in getData.ITEM)
			{
				var itemData = new BRARIVEL.ItemData(getItem.CN, getItem.COUNT);
				// Only codes 3/30003, 4/30004 and 5/30005 create a cell; other ITEM codes are
				// skipped. The first two also add to the label counts, but only outside co-op
				// play.
				switch (itemData.CN)
				{
				case 3:		// 勲功
				case 30003:
					if (!GameStateManager.IsCoopPlay)
					{
						dropKoukenNum += itemData.Count;
					}
					var itemKoukenBG = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
					BattleUIResultGetItem itemKouken = itemKoukenBG.GetComponent<BattleUIResultGetItem>();
					itemKouken.SetParam(itemData , getItem.NEW > 0);
					// QuickOpen shows this cell at once. Catalog cells stay closed until
					// DispItemResult calls Open.
					itemKouken.QuickOpen();
					m_dropItemList.Add(itemKouken);
					break;
				case 4:		// 円
				case 30004:
					if (!GameStateManager.IsCoopPlay)
					{
						dropItemNum += itemData.Count;
					}
					var itemBG = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
					BattleUIResultGetItem item = itemBG.GetComponent<BattleUIResultGetItem>();
					item.SetParam(itemData , getItem.NEW > 0);
					item.QuickOpen();
					m_dropItemList.Add(item);
					break;
				case 5:		// NP
				case 30005:
					var NPBG = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
					BattleUIResultGetItem NP = NPBG.GetComponent<BattleUIResultGetItem>();
					NP.SetParam(itemData , getItem.NEW > 0);
					NP.QuickOpen();
					m_dropItemList.Add(NP);
					break;
				}
			}

			// In co-op play ChangeCoopResult sets the gold label, and SetKoukendo may later
			// overwrite the merit labels.
			if (!GameStateManager.IsCoopPlay)
			{
				// 獲得円
				SetResultLabel(EResultLabel.eADD_GOLD, dropItemNum);
			}
			// 獲得勲功
			SetResultLabel(EResultLabel.eADD_KOUKEN, dropKoukenNum);
			// 合計勲功
			SetResultLabel(EResultLabel.eTOTAL_KOUKEN, BRARIVELApp.InventoryData.Exploit);

			// ドロップアイテム数表示
			bool hasNewItem = false;

			// Each material entry makes one cell here, ignoring COUNT, and tapping it opens the
			// item popup. A new entry is queued for an automatic popup unless its CN is already
			// queued.
			foreach (BRARIVEL.Net.ResGet.GetCatalogItem getCatalogItem in getData.MATERIAL)
			{
				var materialData = new BRARIVEL.MaterialData(getCatalogItem.CN);
				hasNewItem = getCatalogItem.NEW > 0;

				GameObject bg = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
				BattleUIResultGetItem item = bg.GetComponent<BattleUIResultGetItem>();
				item.SetParam(materialData , getCatalogItem.NEW > 0);
				item.SetButtonEvent(DidTapAction);
				m_dropItemList.Add(item);

				// Checking the ID list keeps one popup per catalog number, even when several
				// entries share a CN.
				if (hasNewItem && !m_dropNewItemIDList.Contains(getCatalogItem.CN))
				{
					m_dropNewItemList.Enqueue(item);
					m_dropNewItemIDList.Add(getCatalogItem.CN);
				}
			}

			foreach (BRARIVEL.Net.ResGet.GetCatalogItem getCatalogItem in getData.JUNK)
			{
				var junkData = new BRARIVEL.JunkData(getCatalogItem.CN);
				hasNewItem = getCatalogItem.NEW > 0;
				GameObject bg = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
				BattleUIResultGetItem item = bg.GetComponent<BattleUIResultGetItem>();
				item.SetParam(junkData , getCatalogItem.NEW > 0);
				item.SetButtonEvent(DidTapAction);
				m_dropItemList.Add(item);

				if (hasNewItem && !m_dropNewItemIDList.Contains(getCatalogItem.CN))
				{
					m_dropNewItemList.Enqueue(item);
					m_dropNewItemIDList.Add(getCatalogItem.CN);
				}
			}

			foreach (BRARIVEL.Net.ResGet.GetCatalogItem getCatalogItem in getData.PARTS)
			{
				// Parts cells tap through to DidTapActionPart, which opens the parts detail screen
				// rather than the item popup.
				var demonPartsData = new BRARIVEL.DemonPartsData(getCatalogItem.CN, 1,40);
				hasNewItem = getCatalogItem.NEW > 0;

				GameObject bg = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
				BattleUIResultGetItem item = bg.GetComponent<BattleUIResultGetItem>();
				item.SetParam(demonPartsData , getCatalogItem.NEW > 0);
				item.SetButtonEvent(DidTapActionPart);
				m_dropItemList.Add(item);

				if (hasNewItem && !m_dropNewItemIDList.Contains(getCatalogItem.CN))
				{
					m_dropNewItemList.Enqueue(item);
					m_dropNewItemIDList.Add(getCatalogItem.CN);
				}
			}

			// Presents go through the same handling with two differences: item cells are not
			// QuickOpened, and catalog entries create COUNT cells each.
			foreach (var presentData in BRARIVEL.Net.NetworkManager.ResponseCache.GET.PRESENT)
			{
				foreach (BRARIVEL.Net.ResGet.GetItem getItem in presentData.ITEM)
				{
					var itemData = new BRARIVEL.ItemData(getItem.CN, getItem.COUNT);
					switch (itemData.CN)
					{
					case 3:		// 勲功
					case 30003:
						if (!GameStateManager.IsCoopPlay)
						{
							dropKoukenNum += itemData.Count;
						}
						var itemKoukenBG = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
						BattleUIResultGetItem itemKouken = itemKoukenBG.GetComponent<BattleUIResultGetItem>();
						itemKouken.SetParam(itemData , getItem.NEW > 0);
						m_dropItemList.Add(itemKouken);
						break;
					case 4:		// 円
					case 30004:
						if (!GameStateManager.IsCoopPlay)
						{
							dropItemNum += itemData.Count;
						}
						var itemBG = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
						BattleUIResultGetItem item = itemBG.GetComponent<BattleUIResultGetItem>();
						item.SetParam(itemData , getItem.NEW > 0);
						m_dropItemList.Add(item);
						break;
					case 5:		// NP
					case 30005:
						var NPBG = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
						BattleUIResultGetItem NP = NPBG.GetComponent<BattleUIResultGetItem>();
						NP.SetParam(itemData , getItem.NEW > 0);
						m_dropItemList.Add(NP);
						break;
					}
				}

				// The gold label is rewritten after each present, so it ends up holding the
				// running total, including presents.
				if (!GameStateManager.IsCoopPlay)
				{
					// 獲得円
					SetResultLabel(EResultLabel.eADD_GOLD, dropItemNum);
				}

				foreach (BRARIVEL.Net.ResGet.GetCatalogItem getCatalogItem in presentData.MATERIAL)
				{
					var materialData = new BRARIVEL.MaterialData(getCatalogItem.CN);

					// For example, COUNT 3 makes three identical cells. Only the first can be
					// queued as new, since its CN is then already in m_dropNewItemIDList.
					for (int i = 0; i < getCatalogItem.COUNT; i++)
					{
						hasNewItem = getCatalogItem.NEW > 0;

						GameObject bg = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
						BattleUIResultGetItem item = bg.GetComponent<BattleUIResultGetItem>();
						item.SetParam(materialData , getCatalogItem.NEW > 0);
						item.SetButtonEvent(DidTapAction);
						m_dropItemList.Add(item);

						if (hasNewItem && !m_dropNewItemIDList.Contains(getCatalogItem.CN))
						{
							m_dropNewItemList.Enqueue(item);
							m_dropNewItemIDList.Add(getCatalogItem.CN);
						}
					}
				}

				foreach (BRARIVEL.Net.ResGet.GetCatalogItem getCatalogItem in presentData.JUNK)
				{
					var junkData = new BRARIVEL.JunkData(getCatalogItem.CN);
					hasNewItem = getCatalogItem.NEW > 0;

					for (int i = 0; i < getCatalogItem.COUNT; i++)
					{
						GameObject bg = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
						BattleUIResultGetItem item = bg.GetComponent<BattleUIResultGetItem>();
						item.SetParam(junkData, getCatalogItem.NEW > 0);
						item.SetButtonEvent(DidTapAction);
						m_dropItemList.Add(item);

						if (hasNewItem && !m_dropNewItemIDList.Contains(getCatalogItem.CN))
						{
							m_dropNewItemList.Enqueue(item);
							m_dropNewItemIDList.Add(getCatalogItem.CN);
						}
					}
				}

				foreach (BRARIVEL.Net.ResGet.GetCatalogItem getCatalogItem in presentData.PARTS)
				{
					var demonPartsData = new BRARIVEL.DemonPartsData(getCatalogItem.CN, 1, 40);
					hasNewItem = getCatalogItem.NEW > 0;

					for (int i = 0; i < getCatalogItem.COUNT; i++)
					{
						GameObject bg = InstantiatePrefab(m_dropItemGrid, "Battle_ListItem_Result");
						BattleUIResultGetItem item = bg.GetComponent<BattleUIResultGetItem>();
						item.SetParam(demonPartsData, getCatalogItem.NEW > 0);
						item.SetButtonEvent(DidTapActionPart);
						m_dropItemList.Add(item);

						if (hasNewItem && !m_dropNewItemIDList.Contains(getCatalogItem.CN))
						{
							m_dropNewItemList.Enqueue(item);
							m_dropNewItemIDList.Add(getCatalogItem.CN);
						}
					}
				}
			}

			// The no-item label is hidden as soon as the list holds any cell, including cells from
			// earlier calls.
			if (m_dropItemList.Count > 0)
				m_dropItemNoItemLabel.SetActive(false);

			// While the present popup is open, m_PopUpEnd holds back EndResult's final close stage
			// until the popup is dismissed.
			if (getData.IsPresent())
			{
				PopupOK popup = null;
				popup = PopupManager.Create<PopupOK>("PopupOK");
				m_PopUpEnd = false;
				if (popup != null)
					popup.Init(string.Format(Localization.Get("BATTLE_SEND_PRESENT")), () => { m_PopUpEnd = true; }, true);
			}
		}
	}

	public void SetKoukendo()
	{
		// Only co-op play uses these values: the battle's merit for the add label and the player's
		// contribution from the network controller for the total.
		if (!GameStateManager.IsCoopPlay)
			return;
		NW_BattleController m_nwBC = PhotonDataBase.GetInst().GetMyBattleController();
		SetResultLabel(EResultLabel.eADD_KOUKEN, BattleMain.GetInst().GetKouKendo());
		SetResultLabel(EResultLabel.eTOTAL_KOUKEN, PhotonDataBase.GetInst().GetMyBattleController().GetPlayerContoribute());
	}

	/// <summary>
	/// 結果画面で表示するラベルを変更する
	/// </summary>
	/// <param name="type">表示する項目</param>
	/// <param name="num">変更する値</param>
	public void SetResultLabel(EResultLabel type, int num)
	{
		string label = num.ToString();
		// The bounds and null check makes a missing label slot a silent no-op.
		if (m_updateTextLabelArray.Length > (int)type && m_updateTextLabelArray[(int)type] != null)
		{
			m_updateTextLabelArray[(int)type].text = label;
		}
	}


	/// <summary>
	/// Example: ranks 5, 6, 7 and 8 start at EXP 100, 150, 230 and 330, and RANK_EXP is 260 after
	/// addExp 120. Start is 260-120-100 = 40, target 160, span 50. The loop takes 50 (target 110,
	/// span 80), then 80 (target 30, span 100), so m_loopNum becomes 2. The gauge fills 40→50, then
	/// 0→80, then stops at 30 in rank 7.
	/// </summary>
	public void SetResultExp(int addExp, int prevRank)
	{
		m_loopNum = 0;
		bool isMaxRank = false;

		BRARIVEL.Net.Master.MstUser.Rank currentRank = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(prevRank);
		//ここでマックスランか判定しよう
		int nextRank = prevRank + 1;
		// If the next rank is missing, prevRank is the top rank, and every point and span below is
		// set to zero.
		if (BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(nextRank) == null)
		{
			nextRank = prevRank;
			isMaxRank = true;
		}
		BRARIVEL.Net.Master.MstUser.Rank nextRankinfo = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(nextRank);
		if (nextRankinfo == null)
			nextRankinfo = currentRank;

		//ボーナス込みの経験値
		m_tempRankPoint = isMaxRank ? 0 : BRARIVEL.Net.NetworkManager.ResponseCache.USER.STATUS.RANK_EXP - addExp - currentRank.EXP;
		m_tempNextRankPoint = isMaxRank ? 0 :  BRARIVEL.Net.NetworkManager.ResponseCache.USER.STATUS.RANK_EXP - currentRank.EXP;
		m_tempRank = m_tempNextRank = prevRank;
		m_PreRank = m_CurrentRank = prevRank;
		//必要経験値の計算
		m_rankUpPoint = isMaxRank ? 0 : nextRankinfo.EXP - currentRank.EXP;

		//2ランク以上上がった分の計算
		if (!isMaxRank)
		{
			// Each pass takes away one rank span and counts one rank-up for the animation. The
			// span is updated after each pass, so every pass uses the span of the rank it leaves.
			int span = m_rankUpPoint;
			while (span > 0 && m_tempNextRankPoint >= span)
			{
				m_tempNextRankPoint -= span;
				m_loopNum++;
				//次のランクも現在のランクに
				m_tempNextRank++;

				currentRank = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(m_tempNextRank);
				// Past the last rank, nextRankinfo falls back to the same rank. That gives a span
				// of 0, which ends the loop through the span > 0 check.
				if (BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(m_tempNextRank + 1) == null)
				{
					nextRankinfo = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(m_tempNextRank);
				}
				else
				{
					nextRankinfo = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(m_tempNextRank + 1);
				}

				// A missing current rank ends the loop with an empty gauge.
				if (currentRank == null)
				{
					m_tempNextRankPoint = 0;
					break;
				}
				span = nextRankinfo.EXP - currentRank.EXP;
				// At the top rank there is no next rank, so the gauge ends empty there.
				if (span == 0)
				{
					m_tempNextRankPoint = 0;
				}
			}
		}
		
		SetExpGauge(m_tempRankPoint, m_rankUpPoint);
		// Experience still needed for the next rank. In the example it is 50-40 = 10.
		int tempExp = m_rankUpPoint - (int)m_tempRankPoint;
		SetResultLabel(EResultLabel.eTOTAL_EXP, tempExp);
		SetResultLabel(EResultLabel.eADD_EXP, addExp);
		// D3 pads the rank to three digits, so rank 7 shows as 007.
		m_rankLabel.text = m_tempRank.ToString("D3");

		//この値はレスポンスの中身によってものすごく変わるぞ
		//マジン運勢分の経験値計算
		if (BRARIVEL.Net.NetworkManager.ResponseCache.BONUS != null)
		{
			float power = 0;
			string tag = string.Empty;

			if (BRARIVEL.Net.NetworkManager.ResponseCache.BONUS.EXP != null && BRARIVEL.Net.NetworkManager.ResponseCache.BONUS.EXP.RANK != null)
			{
				tag = "BATTLE_URANAI_EXP_BOOST";
				power = BRARIVEL.Net.NetworkManager.ResponseCache.BONUS.EXP.RANK.POWER / 10000f;
			}
			else
			{
				BRARIVEL.Net.ResBonus.BonusItem currentBonus = BRARIVEL.Net.NetworkManager.ResponseCache.BONUS.REWARD;
				if (currentBonus.ITEM == null && currentBonus.MATERIAL == null)
					currentBonus = BRARIVEL.Net.NetworkManager.ResponseCache.BONUS.DROP;

				if (currentBonus.ITEM != null)
				{
					// The first ITEM entry with code 30004 or 30003 decides the boost. If neither
					// appears, tag stays empty and no banner is shown.
					foreach (BRARIVEL.Net.ResBonus.BonusCatarogItem item in currentBonus.ITEM)
					{
						if (item.CN == 30004)
						{
							tag = "BATTLE_URANAI_YEN_BOOST";
							power = item.BONUS.POWER / 10000f;
							break;
						}
						else if (item.CN == 30003)
						{
							tag = "BATTLE_URANAI_GUNKOU_BOOST";
							power = item.BONUS.POWER / 10000f;
							break;
						}
					}
				}
				else if (currentBonus.MATERIAL != null)
				{
					// Only the first material's power is announced.
					BRARIVEL.Net.ResBonus.BonusCatarogItem item = currentBonus.MATERIAL[0];

					tag = "BATTLE_URANAI_MATERIAL_BOOST";
					power = item.BONUS.POWER / 10000f;
				}
			}

			// Clearing isEndUranai pauses both Update and EndResult until the banner's tween
			// finishes and its callback sets it again.
			if (!string.IsNullOrEmpty(tag))
			{
				isEndUranai = false;
				BattleResultUranai uranai = GetScript<BattleResultUranai>("sprite_uranai");
				uranai.Init(tag, power, () => { isEndUranai = true; });
			}
		}
	}

	public void EndResult()
	{
		if (isOnBtn)
			return;

		if (!isEndUranai)
			return;

		// A call made while the gauge is still running jumps to the end through Skip. During
		// Skip's 0.5 s wait, m_isSkip makes later calls return here without starting it again.
		if (!m_isGaugeUpEnd)
		{
			if (!m_isSkip)
				StartCoroutine(Skip());
			return;
		}

		if (!m_isDispDrop)
		{
			if (m_dropItemList.Count > 0)
			{
				StartCoroutine(DispItemResult());
				return;
			}

			// With no drops, the reveal stage counts as done at once, and the same call goes on to
			// the new-item stage.
			m_isDispDrop = true;
			m_isFinishDispDrop = true;
		}

		if (m_isFinishDispDrop)
		{
			// Starts DispNewItemWindow for the first unbrowsed queued cell. If every queued cell
			// is browsed, coin reaches the count and the stage is done. For example, with three
			// browsed cells it finishes on the third.
			if (m_dropNewItemList.Count > 0)
			{
				int coin = 1;
				foreach (BattleUIResultGetItem Getitem in m_dropNewItemList)
				{
					if (!Getitem.Browse)
					{
						StartCoroutine(DispNewItemWindow());
						m_isWaitDispNewItemWindow = true;
						break;
					}
					if (m_dropNewItemList.Count == coin)
					{
						m_isFinishDispNewItemWindow = true;
					}
					coin++;
				}
			}
			else
			{
				m_isFinishDispNewItemWindow = true;
			}
		}

		// The rank-up popup waits until no new-item popup is open, and m_DispPopUp limits it to
		// one showing.
		if (m_isWaitDispNewItemWindow == false && m_DispPopUp && m_PreRank != m_CurrentRank)
		{
			PopupRankUp popup = null;
			popup = PopupManager.Create<PopupRankUp>("PopupRankUp");
			m_PopUpEnd = false;
			m_DispPopUp = false;
			BRARIVEL.Net.Master.MstUser.Rank prevranks = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(m_PreRank);
			BRARIVEL.Net.Master.MstUser.Rank currankset = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(m_CurrentRank);
			if (popup != null)
				popup.Init(prevranks, currankset, () => { m_PopUpEnd = true; }, true);
		}

		// The first qualifying call only closes a leftover window. The next one plays the out
		// animation, stops any gauge sound and sets m_bEnd.
		if ( m_isFinishDispNewItemWindow && m_bEnd == false && m_PopUpEnd && m_isWaitDispNewItemWindow == false)
		{
			if (m_newGetWindowObj != null)
			{
				Destroy(m_newGetWindowObj, 0.1f);
				m_newGetWindowObj = null;
			}
			else
			{
				m_anim.PlayOutAnimation();
				m_bEnd = true;
				if (m_isPlaySound)
				{
					m_isPlaySound = false;
					Sound_Manager.SE.Stop();
				}
			}
		}
	}

	public void DispPvPHistory()
	{
		UIBase uiBase = gameObject.GetComponent<UIBase>();

		// Hides the first record sprite, shows the second, and writes the cumulative PvP record
		// prefixed with 累計.
		GameObject rankingNon = uiBase.GetScript<UISprite>("result_03_mogi_01").gameObject;
		rankingNon.SetActive(false);
		GameObject ranking = uiBase.GetScript<UISprite>("result_03_mogi_02").gameObject;
		ranking.SetActive(true);

		UILabel score = uiBase.GetScript<UILabel>("Lab_exp_score");
		score.text = "累計" + GameStateManager.UserData.GetPvPRecorde();
	}

	public void DispCoopGetItem()
	{
		// Hides the co-op status window and shows the get sprite before building the drop list.
		m_coopStatusWindow.SetActive(false);
		UIBase uiBase = gameObject.GetComponent<UIBase>();
		UISprite getSprite = uiBase.GetScript<UISprite>("result_02");
		getSprite.gameObject.SetActive(true);
		SetResultGetItem();
	}

	// アイテム表示演出
	private IEnumerator DispItemResult()
	{
		// Set before the wait, so EndResult calls during the 0.5 s neither start a second reveal
		// nor move on to the new-item stage.
		m_isDispDrop = true;
		yield return new WaitForSeconds(0.5f);

		foreach (BattleUIResultGetItem item in m_dropItemList)
		{
			item.Open();
		}
		m_isFinishDispDrop = true;
	}

	public void OnEndBtn()
	{
	}

	/// <summary>
	/// Shows the final rank and the end-point experience at once. m_rankUpPoint is set to the final
	/// rank's span, so after several rank-ups the remaining value uses that span.
	/// </summary>
	private IEnumerator Skip()
	{
		// Shows the final rank at once. Setting m_CurrentRank lets EndResult show the rank-up
		// popup that starts from m_PreRank.
		m_rankLabel.text = m_tempNextRank.ToString("D3");
		m_isSkip = true;
		m_CurrentRank = m_tempNextRank;
		BRARIVEL.Net.Master.MstUser.Rank mstRank = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(m_tempNextRank);
		BRARIVEL.Net.Master.MstUser.Rank mstNextRank = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(m_tempNextRank + 1);
		if (mstNextRank == null)
		{
			mstNextRank = mstRank;
		}
		if (mstRank != null)
		{
			// At the top rank mstNextRank is the same rank, so the span becomes 0.
			m_rankUpPoint = mstNextRank.EXP - mstRank.EXP;
		}
		// The rank-up effect and sound play only if at least one rank was gained.
		if (m_tempRank != m_tempNextRank)
		{
			m_rankUpEff.SetActive(true);
			Sound_Manager.SE.PlaySE(ESEKind.eWIN, false, 0f);
		}
		int tempExpNext = 0;

		// Experience left to the next rank, measured from the final target point.
		tempExpNext = m_rankUpPoint - m_tempNextRankPoint;
		
		SetResultLabel(EResultLabel.eTOTAL_EXP, tempExpNext);
		SetExpGauge(m_tempNextRankPoint, m_rankUpPoint);

		if (m_isPlaySound) {
			m_isPlaySound = false;
			Sound_Manager.SE.Stop();
		}

		yield return new WaitForSeconds(0.5f);

		// Marking the gauge finished after the delay is what lets EndResult move on to the drops.
		m_isGaugeUpEnd = true;
	}

	private IEnumerator RankUp()
	{
		// ExpGaugeAnimation starts this every frame while m_isRankUp is set; only the first call
		// gets past this guard.
		if (m_isRunning)
			yield break;
		m_isRunning = true;
		m_rankUpEff.SetActive(true);
		Sound_Manager.SE.PlaySE(ESEKind.eWIN, false, 0f);
		yield return new WaitForSeconds(1.5f);
		// After the 1.5 s effect, the shown rank goes up by one and the gauge restarts from empty
		// with the new rank's span.
		m_tempRank++;
		m_rankLabel.text = m_tempRank.ToString("D3");
		m_rankUpEff.SetActive(false);
		m_isRankUp = false;
		m_isRunning = false;
		m_tempRankPoint = 0;
		BRARIVEL.Net.Master.MstUser.Rank mstRank = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(m_tempRank);
		int NextRank = m_tempRank + 1;
		// At the top rank the next rank is the same rank, which gives a span of 0.
		if (BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(NextRank) == null)
		{
			NextRank = m_tempRank;
		}
		m_CurrentRank = m_tempRank;
		BRARIVEL.Net.Master.MstUser.Rank mstNextRank = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.USER.GetRankInfoFromRank(NextRank);
		if (mstNextRank == null)
		{
			mstNextRank = mstRank;
		}
		m_rankUpPoint = mstNextRank.EXP - mstRank.EXP;
	}

	private void ExpGaugeAnimation()
	{
		if (m_isRankUp)
		{
			StartCoroutine(RankUp());
			return;
		}

		float gaugeValue = 0;
		// value is the next fill position, stepped toward the span at m_gaugeSpeed per second. A
		// zero span gives 0.
		float value = m_rankUpPoint != 0 ? Mathf.MoveTowards(m_tempRankPoint, m_rankUpPoint, Time.deltaTime * m_gaugeSpeed) : 0;
		// Filling continues while the fill is short of the target or rank-ups remain.
		if (m_tempNextRankPoint > m_tempRankPoint ||  m_loopNum > 0)
		{
			if (m_rankUpPoint > m_tempRankPoint)
			{
				// When the fill starts at 0, value equals one step, so adding it and assigning it
				// give the same result.
				if (m_tempRankPoint == 0)
				{
					m_tempRankPoint += value;
				}
				else
				{
					m_tempRankPoint = value;
				}

				gaugeValue = m_tempRankPoint;
				m_rankBarEff.SetActive(true);
				m_expSlider[(int)EResultSlider.eMAIN_EFFECT].gameObject.SetActive(true);
				if (m_isPlaySound == false) {
					m_isPlaySound = true;
					Sound_Manager.SE.PlaySE(ESEKind.eBATTLE_EXP_UP, true, 0f);
				}
			}
			else
			{
				// The gauge is full: it is clamped to the span, one rank-up is used, and RankUp
				// runs on the next frame.
				gaugeValue = m_rankUpPoint;
				m_tempRankPoint = m_rankUpPoint;
				m_isRankUp = true;
				m_loopNum--;
				m_rankBarEff.SetActive(false);
				m_expSlider[(int)EResultSlider.eMAIN_EFFECT].gameObject.SetActive(false);
				if (m_isPlaySound) {
					m_isPlaySound = false;
					Sound_Manager.SE.Stop();
				}
			}
		}
		else
		{
			// The target is reached with no rank-ups left. For example, with target 30 and span
			// 100, the fill snaps to 30 once it reaches it, and the gauge is marked finished.
			m_rankBarEff.SetActive(false);
			m_expSlider[(int)EResultSlider.eMAIN_EFFECT].gameObject.SetActive(false);
			gaugeValue = m_tempNextRankPoint;
			m_tempRankPoint = m_tempNextRankPoint;
			m_isGaugeUpEnd = true;
			if (m_isPlaySound) {
				m_isPlaySound = false;
				Sound_Manager.SE.Stop();
			}
		}

		int tempExp = 0;

		// The label shows the experience still needed, using the fill truncated to an integer.
		tempExp = m_rankUpPoint - (int)m_tempRankPoint;
		SetResultLabel(EResultLabel.eTOTAL_EXP, tempExp);
		SetExpGauge(gaugeValue, m_rankUpPoint);
	}

	// 終了しているかをしらせる関数
	public bool IsEnd()
	{
		return m_bEnd;
	}

	/// <summary>
	/// The empty override means the base class's OnDestroy logic does not run for this component.
	/// </summary>
	protected override void OnDestroy()
	{
	}

	/// <summary>
	/// ゲージの表示を変えるメソッド
	/// </summary>
	/// <param name="now">今の値</param>
	/// <param name="max">最大値</param>
	public void SetExpGauge(int now, int max)
	{
		// Clamp01 keeps the bar between 0 and 1; for example, 40 of 50 gives 0.8.
		m_expSlider[(int)EResultSlider.eMAIN_EXP].value = Mathf.Clamp01((float)now / (float)max);
		m_expSlider[(int)EResultSlider.eMAIN_EFFECT].value = Mathf.Clamp01((float)now / (float)max);
	}
	
	public void SetExpGauge(float now, int max)
	{
		// Float overload used while animating, so fractional fills move the bar smoothly.
		m_expSlider[(int)EResultSlider.eMAIN_EXP].value = Mathf.Clamp01(now / max);
		m_expSlider[(int)EResultSlider.eMAIN_EFFECT].value = Mathf.Clamp01(now / max);
	}

	/// <summary>
	/// Pops items until one is not yet browsed and shows its detail popup after a delay. When the queue
	/// empties, the list cells become tappable again.
	/// </summary>
	IEnumerator DispNewItemWindow()
	{
		if (m_newGetWindowObj != null)
		{
			Destroy(m_newGetWindowObj, 0.1f);
			m_newGetWindowObj = null;
		}

		BattleUIResultGetItem Getitem = null;
		// Dequeues at most the whole queue and stops at the first unbrowsed cell. Browsed cells
		// ahead of it are dropped.
		BattleUIResultGetItem[] GetItemList = m_dropNewItemList.ToArray();
		if (m_dropNewItemList.Count > 0)
		{
			for (int i = 0; i < GetItemList.Length; i++)
			{
				Getitem = m_dropNewItemList.Dequeue();
				if (!Getitem.Browse)
					break;
			}
		}
		yield return new WaitForSeconds(1.5f);
		// Parts cells open the parts screen; all other cells open the item popup.
		if (Getitem.DemonParts != null)
		{
			DidTapActionPart(Getitem);
		}
		else
		{
			DidTapAction(Getitem);
		}
		yield return new WaitForSeconds(1.5f);

		// When the queue is empty, the stage is marked done and every cell's collider is enabled
		// again. Otherwise the next EndResult call starts this again.
		if (m_dropNewItemList.Count == 0)
		{
			m_isFinishDispNewItemWindow = true;
			foreach (BattleUIResultGetItem item in m_dropItemList)
			{
				item.GetComponentInChildren<BoxCollider>().enabled = true;
			}
		}
	}

	public void ChangeNormalResult()
	{
		// Normal mode keeps the default grid, rank label and effect, and only swaps in its labels
		// and sliders.
		m_addStatusWindow.SetActive(true);
		m_updateTextLabelArray = m_resultLabel;
		m_expSlider = m_advExpSlider;

		UIBase uibase = gameObject.GetComponent<UIBase>();
		UIWidget coop_sprite = uibase.GetScript<UIWidget>("coop_sprite_set");
		coop_sprite.gameObject.SetActive(false);
	}

	public void ChangeCoopResult()
	{
		m_addStatusWindow.SetActive(false);
		m_coopStatusWindow.SetActive(true);
		m_dropItemGrid = m_dropItemGrid_Coop;
		m_dropItemNoItemLabel = m_dropItemNoItemLabel_Coop;
		m_updateTextLabelArray = m_coopResultLabel;
		m_expSlider = m_coopExpSlider;
		m_rankUpEff = m_coopRankUpEff;
		m_rankLabel = m_coopRankLabel;

		UIBase uibase = gameObject.GetComponent<UIBase>();
		UIWidget coop_sprite = uibase.GetScript<UIWidget>("coop_sprite_set");
		coop_sprite.gameObject.SetActive(true);

		// In co-op the gold label counts only code 30004, from the GET items and from every
		// present.
		int GoldNum = 0;
		BRARIVEL.Net.ResGet getData = BRARIVEL.Net.NetworkManager.ResponseCache.GET;
		foreach (BRARIVEL.Net.ResGet.GetItem getItem in getData.ITEM)
		{
			var itemData = new BRARIVEL.ItemData(getItem.CN, getItem.COUNT);
			switch (itemData.CN)
			{
			case 30004:		// 円
				GoldNum += itemData.Count;
				break;
			}
		}
		foreach (var presentData in BRARIVEL.Net.NetworkManager.ResponseCache.GET.PRESENT)
		{
			foreach (BRARIVEL.Net.ResGet.GetItem getItem in presentData.ITEM)
			{
				var itemData = new BRARIVEL.ItemData(getItem.CN, getItem.COUNT);
				switch (itemData.CN)
				{
				case 30004:		// 円
					GoldNum += itemData.Count;
					break;
				}
			}
		}

		SetResultLabel(EResultLabel.eADD_GOLD, GoldNum);
	}

	public void ChangePvPResult()
	{
		m_addStatusWindow.SetActive(false);
		m_pvpStatusWindow.SetActive(true);
		m_updateTextLabelArray = m_pvpResultLabel;
		m_expSlider = m_pvpExpSlider;
		m_rankUpEff = m_pvpRankUpEff;
		m_rankLabel = m_pvpRankLabel;
		m_dropItemGrid = m_dropItemGrid_Pvp;
		m_dropItemNoItemLabel = m_dropItemNoItemLabel_Pvp;

		UIBase uibase = gameObject.GetComponent<UIBase>();
		UIWidget coop_sprite = uibase.GetScript<UIWidget>("coop_sprite_set");
		coop_sprite.gameObject.SetActive(false);
	}
	
	/* アイテム用関数 */

	public void DidTapAction(BattleUIResultGetItem item)
	{
		if (item == null)
			return;

		var popup	= PopupManager.Create<PopupItemDetail>("PopupItemDetail");
		// The close callback clears m_isWaitDispNewItemWindow so EndResult can move on.
		popup.Init(item.ItemData, (PopupItemDetail Item) => { m_isWaitDispNewItemWindow = false; }, false);
	}

	public void DidTapActionPart(BattleUIResultGetItem item)
	{
		if (item == null)
			return;
		// Closing the parts screen clears the same wait flag as the item popup.
		MajinDetails_Screen.Open(item.DemonParts, () => { m_isWaitDispNewItemWindow = false; });
	}
}
