/*
 * Shows a rank-up popup that compares six stats between the previous rank and the current rank,
 * and closes when the close button is tapped. Init fills every row and wires the button. DidTapOk
 * reports a tutorial point and hands off to PopupClose. PopupClose ends the input unlock block
 * that Init began when the lock flag was set, runs the caller's callback and destroys the popup.
 * Init must run before the button can be tapped, and the stored lock flag keeps the begin and end
 * calls paired.
 */
using BRARIVEL.Net;
using BRARIVEL.Net.Master;
using System;
using UnityEngine;

public class PopupRankUp : UIBase
{
	/// <summary>
	/// Callback run on close, after the unlock block ends and before the popup is destroyed; it may
	/// be null.
	/// </summary>
	private Action m_didTapOk;

	/// <summary>
	/// Holds Init's lockFlag so that PopupClose ends the unlock block only when Init began one.
	/// </summary>
	private bool m_lockFlag = true;

	/// <summary>
	/// Each stat row has three labels. When the stat changed, the new value and a "(+n)" gain are
	/// shown together; otherwise a single not_up label shows the unchanged value. For example, a
	/// life of 100 at the old rank and 120 at the new one shows 120 and "(+20)", and not_up is
	/// hidden.
	/// </summary>
	public void Init(MstUser.Rank PreRank = null, MstUser.Rank CurRank = null, Action didTapOk = null, bool lockFlag = true)
	{
		this.m_didTapOk = didTapOk;
		this.m_lockFlag = lockFlag;
		// Begins an input unlock block that stays open until PopupClose ends it.
		if (lockFlag)
		{
			LockInputManager.SharedInstance.UnlockBlockBegin();
		}
		// The rank numbers are shown before and after with no comparison.
		base.GetScript<UILabel>("Lab_rank_set/PGM_lab_before").text = PreRank.RANK.ToString();
		base.GetScript<UILabel>("Lab_rank_set/PGM_lab_after").text = CurRank.RANK.ToString();
		// The same show/hide pattern repeats below for deck capacity, demon limit, weapon limit,
		// friend limit and AP maximum, and each row decides only on its own stat.
		if (CurRank.BATTLE.LIFE != PreRank.BATTLE.LIFE)
		{
			base.GetScript<UILabel>("Lab_HP_set/PGM_lab_after").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_HP_set/PGM_lab_after").text = CurRank.BATTLE.LIFE.ToString();
			base.GetScript<UILabel>("Lab_HP_set/PGM_lab_plus").gameObject.SetActive(true);
			// The gain is the current value minus the previous one, printed after a plus sign.
			int num = CurRank.BATTLE.LIFE - PreRank.BATTLE.LIFE;
			base.GetScript<UILabel>("Lab_HP_set/PGM_lab_plus").text = "(+" + num.ToString() + ")";
			base.GetScript<UILabel>("Lab_HP_set/PGM_not_up").gameObject.SetActive(false);
		}
		else
		{
			// For an unchanged stat, both comparison labels are hidden and only not_up shows the
			// current value, which equals the previous one.
			base.GetScript<UILabel>("Lab_HP_set/PGM_lab_after").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_HP_set/PGM_lab_plus").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_HP_set/PGM_not_up").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_HP_set/PGM_not_up").text = CurRank.BATTLE.LIFE.ToString();
		}
		if (CurRank.DECK.CAPACITY != PreRank.DECK.CAPACITY)
		{
			base.GetScript<UILabel>("Lab_cost_set/PGM_lab_after").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_cost_set/PGM_lab_after").text = CurRank.DECK.CAPACITY.ToString();
			base.GetScript<UILabel>("Lab_cost_set/PGM_lab_plus").gameObject.SetActive(true);
			int num = CurRank.DECK.CAPACITY - PreRank.DECK.CAPACITY;
			base.GetScript<UILabel>("Lab_cost_set/PGM_lab_plus").text = "(+" + num.ToString() + ")";
			base.GetScript<UILabel>("Lab_cost_set/PGM_not_up").gameObject.SetActive(false);
		}
		else
		{
			base.GetScript<UILabel>("Lab_cost_set/PGM_lab_after").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_cost_set/PGM_lab_plus").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_cost_set/PGM_not_up").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_cost_set/PGM_not_up").text = CurRank.DECK.CAPACITY.ToString();
		}
		if (CurRank.DEMON.LIMIT != PreRank.DEMON.LIMIT)
		{
			base.GetScript<UILabel>("Lab_majin_set/PGM_lab_after").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_majin_set/PGM_lab_after").text = CurRank.DEMON.LIMIT.ToString();
			base.GetScript<UILabel>("Lab_majin_set/PGM_lab_plus").gameObject.SetActive(true);
			int num = CurRank.DEMON.LIMIT - PreRank.DEMON.LIMIT;
			base.GetScript<UILabel>("Lab_majin_set/PGM_lab_plus").text = "(+" + num.ToString() + ")";
			base.GetScript<UILabel>("Lab_majin_set/PGM_not_up").gameObject.SetActive(false);
		}
		else
		{
			base.GetScript<UILabel>("Lab_majin_set/PGM_lab_after").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_majin_set/PGM_lab_plus").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_majin_set/PGM_not_up").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_majin_set/PGM_not_up").text = CurRank.DEMON.LIMIT.ToString();
		}
		if (CurRank.WEAPON.LIMIT != PreRank.WEAPON.LIMIT)
		{
			base.GetScript<UILabel>("Lab_weapon_set/PGM_lab_after").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_weapon_set/PGM_lab_after").text = CurRank.WEAPON.LIMIT.ToString();
			base.GetScript<UILabel>("Lab_weapon_set/PGM_lab_plus").gameObject.SetActive(true);
			int num = CurRank.WEAPON.LIMIT - PreRank.WEAPON.LIMIT;
			base.GetScript<UILabel>("Lab_weapon_set/PGM_lab_plus").text = "(+" + num.ToString() + ")";
			base.GetScript<UILabel>("Lab_weapon_set/PGM_not_up").gameObject.SetActive(false);
		}
		else
		{
			base.GetScript<UILabel>("Lab_weapon_set/PGM_lab_after").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_weapon_set/PGM_lab_plus").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_weapon_set/PGM_not_up").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_weapon_set/PGM_not_up").text = CurRank.WEAPON.LIMIT.ToString();
		}
		if (CurRank.FRIEND.LIMIT != PreRank.FRIEND.LIMIT)
		{
			base.GetScript<UILabel>("Lab_friend_set/PGM_lab_after").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_friend_set/PGM_lab_after").text = CurRank.FRIEND.LIMIT.ToString();
			base.GetScript<UILabel>("Lab_friend_set/PGM_lab_plus").gameObject.SetActive(true);
			int num = CurRank.FRIEND.LIMIT - PreRank.FRIEND.LIMIT;
			base.GetScript<UILabel>("Lab_friend_set/PGM_lab_plus").text = "(+" + num.ToString() + ")";
			base.GetScript<UILabel>("Lab_friend_set/PGM_not_up").gameObject.SetActive(false);
		}
		else
		{
			base.GetScript<UILabel>("Lab_friend_set/PGM_lab_after").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_friend_set/PGM_lab_plus").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_friend_set/PGM_not_up").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_friend_set/PGM_not_up").text = CurRank.FRIEND.LIMIT.ToString();
		}
		if (CurRank.AP.MAX != PreRank.AP.MAX)
		{
			base.GetScript<UILabel>("Lab_AP_set/PGM_lab_after").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_AP_set/PGM_lab_after").text = CurRank.AP.MAX.ToString();
			base.GetScript<UILabel>("Lab_AP_set/PGM_lab_plus").gameObject.SetActive(true);
			int num = CurRank.AP.MAX - PreRank.AP.MAX;
			base.GetScript<UILabel>("Lab_AP_set/PGM_lab_plus").text = "(+" + num.ToString() + ")";
			base.GetScript<UILabel>("Lab_AP_set/PGM_not_up").gameObject.SetActive(false);
		}
		else
		{
			base.GetScript<UILabel>("Lab_AP_set/PGM_lab_after").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_AP_set/PGM_lab_plus").gameObject.SetActive(false);
			base.GetScript<UILabel>("Lab_AP_set/PGM_not_up").gameObject.SetActive(true);
			base.GetScript<UILabel>("Lab_AP_set/PGM_not_up").text = CurRank.AP.MAX.ToString();
		}
		// The close button is the only route in this class to DidTapOk and so to closing.
		EventDelegate.Add(base.GetScript<UIButton>("btn_close").onClick, new EventDelegate.Callback(this.DidTapOk));
	}

	private void PopupClose()
	{
		// The unlock block ends before the caller's callback runs, and the object is destroyed
		// last.
		Sound_Manager.SE.PlaySE(ESEKind.eSYSTEM_CLOSE, false, 0f);
		if (this.m_lockFlag)
		{
			LockInputManager.SharedInstance.UnlockBlockEnd();
		}
		if (this.m_didTapOk != null)
		{
			this.m_didTapOk();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void DidTapOk()
	{
		// Tells the tutorial that a popup tap happened before the popup closes.
		TutorialController.UpdatePoint("POPUP_TAP");
		this.PopupClose();
	}
}
