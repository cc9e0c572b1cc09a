/*
 * Builds the monthly login bonus panel from the cached server response: a countdown to the next
 * update, the month label, one row per normal bonus up to BONUS_COUNT, and the perfect and extra
 * reward slots. The server COUNT is compared with BONUS_COUNT to set perfectFlag, extraFlag and
 * the row to highlight. OnFinished reads these once the opening animation ends and picks one of
 * three endings. Input is unlocked right before each popup is created.
 */
using System;
using UnityEngine;
using BRARIVEL.Net;

public class Loginbonus_View : UIBase
{
	private bool perfectFlag = false;
	private bool extraFlag = false;
	private GameObject m_targetBonus;
	private Action m_didTapClose;
	/// <summary>
	/// Public, so a value set on the prefab or scene replaces 25; rows above it are not drawn, and
	/// the server count is compared with it to pick the ending.
	/// </summary>
	public int BONUS_COUNT = 25; // ボーナス回数
	/// <summary>
	/// Set to -1 when the status block is null.
	/// </summary>
	private int bonusNumber = -1;

	//--------------------------------------------------
	// [ログボ/2] ログボ画像の生成
	//--------------------------------------------------
	public void Init(Action didTapClose)
	{
		m_didTapClose = didTapClose;
		ResLoginbonus.Status serverData = NetworkManager.ResponseCache.LOGINBONUS.STATUS;

		// 次回ボーナスの更新時刻取得.
		if (serverData != null && !string.IsNullOrEmpty(serverData.NEXT_DATE))
		{
			// 次回ボーナスの更新時刻をDateTimeOffsetに変換
			DateTimeOffset nextDateTimeOffset = DateTimeOffset.Parse(serverData.NEXT_DATE);

			// サーバ時刻との差分
			TimeSpan timeSpan = nextDateTimeOffset.Subtract(NetworkManager.ServerTime);
			// Only the Hours and Minutes components are shown, so a span of 3 h 20 m passes 3 and
			// 20 through Util.NumberToKanji; an update time that is now or past shows zero.
			if(timeSpan > TimeSpan.Zero)
				GetScript<UILabel>("PGM_label_Time/lab_time").text = string.Format("{0}時間{1}分", Util.NumberToKanji(timeSpan.Hours), Util.NumberToKanji(timeSpan.Minutes));
			else
				GetScript<UILabel>("PGM_label_Time/lab_time").text = "０時間０分";
		}
		else
		{
			GetScript<UILabel>("PGM_label_Time/lab_time").text = "０時間０分";
		}

		ResLoginbonus.Monthly resLoginbonus = NetworkManager.ResponseCache.LOGINBONUS.MONTHLY;
		// Month 4 is formatted as 04, so the localization key becomes HOME_MONTH_04.
		GetScript<UILabel>("PGM_label_Month/lab_month").text = Localization.Get("HOME_MONTH_" + resLoginbonus.MONTH.ToString("d2"));  // 何月か

		// ログボ数を取得
		bonusNumber = serverData != null ? serverData.COUNT : -1;

		// With BONUS_COUNT 25, a count of 26 or more shows the already-achieved sprite.
		if(BONUS_COUNT < bonusNumber){ // 達成済み（次のボーナス日数がマスターより大きい場合）
			GetScript<Transform>("sprite_already").gameObject.SetActive(true);
		}
		foreach (ResLoginbonus.Normal normal in resLoginbonus.NORMAL)
		{
			// The loop stops at the first row whose NO exceeds BONUS_COUNT, so no row listed after
			// it is drawn, whatever its NO.
			if(normal.NO > BONUS_COUNT){
				break; // 描画数が超えたらbreak
			}
			GameObject obj = InstantiatePrefab(GetScript<Transform>("grid__listitem_login_get").gameObject, "listitem_login_get");
			obj.GetComponent<listitem_login_get>().Init(normal);
			// Rows numbered below the count get SetClose, the row equal to it is kept for
			// OnFinished to animate, and higher rows are left as initialized; with count 5, rows 1
			// to 4 are closed and row 5 is the target.
			if(normal.NO < bonusNumber){
				obj.GetComponent<listitem_login_get>().SetClose(); // 未解放表示
			} else if (normal.NO == bonusNumber){
				m_targetBonus = obj;
			} else {
				// 何もしない
			}
		}

		// The perfect slot is shown whatever the data, but it gets a listitem_login_get component
		// only when COMPLETE has a CONTAINER, and OnFinished animates it through that component.
		GetScript<Transform>("login_get_perfect ").gameObject.SetActive(true);

		ResLoginbonus.Complete resLoginbonusPerfect = NetworkManager.ResponseCache.LOGINBONUS.MONTHLY.COMPLETE;
		if (resLoginbonusPerfect != null && resLoginbonusPerfect.CONTAINER != null)
		{
			listitem_login_get component = GetScript<Transform>("login_get_perfect ").gameObject.AddComponent<listitem_login_get>();
			component.Init(resLoginbonusPerfect);
		}

		// The extra slot follows the same rule with EXTRA.
		GetScript<Transform>("login_get_later").gameObject.SetActive(true);

		ResLoginbonus.Extra resLoginbonusExtra = NetworkManager.ResponseCache.LOGINBONUS.MONTHLY.EXTRA;
		if (resLoginbonusExtra != null && resLoginbonusExtra.CONTAINER != null)
		{
			listitem_login_get component = GetScript<Transform>("login_get_later").gameObject.AddComponent<listitem_login_get>();
			component.Init(resLoginbonusExtra);
		}

		// With BONUS_COUNT 25, count 25 sets perfectFlag, 26 or more sets extraFlag, and any lower
		// count leaves both false.
		if(bonusNumber == BONUS_COUNT){ // 皆勤賞解放
			perfectFlag = true;
		} else {
			// 何もしない
		}
		if(bonusNumber > BONUS_COUNT){ // 追加報酬解放
			extraFlag = true;
		} else {
			// 何もしない
		}

		// OnFinished runs only from this animation's finish event; if the animation is null, input
		// is not locked and no highlight or popup follows.
		ActiveAnimation animation = ActiveAnimation.Play(GetScript<Animation>("Loginbonus_View(Clone)/anime"), AnimationOrTween.Direction.Forward);
		if (animation != null)
		{
			// アニメーション中は触れないようにする.
			LockInputManager.SharedInstance.IsLock = true;
			EventDelegate.Set(animation.onFinished, OnFinished);
		}
	}

	private void OnFinished()
	{
		// Normal day: the target row animates, then input unlocks and the popup opens with the
		// caller's close action; with no target row the popup opens at once.
		if(!extraFlag && !perfectFlag){
			if (m_targetBonus == null) {
				LockInputManager.SharedInstance.IsLock = false;
				PopupManager.Create<PopupLoginbonus>("PopupLoginbonus").InitSanpai(m_didTapClose);
				return;
			}
			m_targetBonus.GetComponent<listitem_login_get>().Play(delegate() {
				LockInputManager.SharedInstance.IsLock = false;
				PopupManager.Create<PopupLoginbonus>("PopupLoginbonus").InitSanpai(m_didTapClose); // 3枚ねる
			});
		} else if(!extraFlag && perfectFlag) {
			// Perfect day: the row animation plays, then a first popup opens; closing that popup
			// locks input again and plays the perfect slot's animation, whose end opens the
			// InitKaikin popup.
			GetScript<Transform>("login_get_perfect ").gameObject.SetActive(true);
			// obj is null when Init found no COMPLETE container, because only Init adds this
			// component.
			listitem_login_get obj = GetScript<Transform>("login_get_perfect ").gameObject.GetComponent<listitem_login_get>();
			m_targetBonus.GetComponent<listitem_login_get>().Play(delegate() {
				LockInputManager.SharedInstance.IsLock = false;
				PopupManager.Create<PopupLoginbonus>("PopupLoginbonus").InitSanpai(delegate() { // 3枚ねる
					LockInputManager.SharedInstance.IsLock = true;
					ActiveAnimation animationPerfect = obj != null ? ActiveAnimation.Play(obj.GetScript<Animation>("anime"), AnimationOrTween.Direction.Forward) : null;
					if (animationPerfect != null) {
						EventDelegate.Set(animationPerfect.onFinished, delegate() {
							LockInputManager.SharedInstance.IsLock = false;
							PopupManager.Create<PopupLoginbonus>("PopupLoginbonus").InitKaikin(m_didTapClose);
						});
					} else {
						LockInputManager.SharedInstance.IsLock = false;
						// Without an animation, a slot that has a component still gets the
						// InitKaikin popup; otherwise the close action runs directly.
						if (obj != null) {
							PopupManager.Create<PopupLoginbonus>("PopupLoginbonus").InitKaikin(m_didTapClose);
						} else if (m_didTapClose != null) {
							m_didTapClose();
						}
					}
				});
			});
		} else if(extraFlag) {
			// Extra day: today's row is not animated; a newly added component on the extra slot
			// plays its animation, and the popup opens when it ends.
			GetScript<Transform>("login_get_later").gameObject.SetActive(true); // 追加報酬表示
			listitem_login_get obj = GetScript<Transform>("login_get_later").gameObject.AddComponent<listitem_login_get>();
			ActiveAnimation animationExtra = ActiveAnimation.Play(obj.GetScript<Animation>("anime"), AnimationOrTween.Direction.Forward);
			if (animationExtra != null) {
				EventDelegate.Set(animationExtra.onFinished, delegate() {
					LockInputManager.SharedInstance.IsLock = false;
					PopupManager.Create<PopupLoginbonus>("PopupLoginbonus").InitSanpai(m_didTapClose);
				});
			}
		}
	}
}
