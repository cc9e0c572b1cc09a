/*
 * Runs the majin buildup screen, in steps. The player picks a base majin, opens a material list
 * and ticks materials; BuildupDemoPlay previews the resulting experience on a cloned copy. Update
 * switches the shared button between opening the list and confirming, and enables it through
 * IsExecution. Confirming shows a cost popup and sends the forge request with the selected
 * material IDs. On success, BuildupPlay animates the real base majin's experience, snaps it to the
 * final value, closes the list and shows a before/after popup. SelectAllExp and SelectAllPrice
 * rescan the list items on every call instead of caching totals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BRARIVEL.Net.Master;
using BRARIVEL;

//---------------------------------------
//  魔神強化トップ
//---------------------------------------

public class MajinBuildup_Screen_Top : Majin_Screen_Base
{
	//---[ 変数 ]-------------------------------

	public static MajinBuildup_Screen_Top SharedInstance;

	private MajinDecideButtonSet	buttonSet;
	
	/// <summary>
	/// Clone of the base majin that only the preview changes. Null means the next preview clones
	/// the current base again; Init, closing the list and a finished buildup all reset it.
	/// </summary>
	private DemonData m_dummy;
	/// <summary>
	/// Material experience totals from before and after the last toggle. They are handed over in
	/// fields because BuildupDemoPlay is started by name with no argument.
	/// </summary>
	private int	m_demoStartExp;
	private int	m_demoEndExp;

	//---[ メソッド ]-------------------------------

	//初期化処理
	private void Awake()
	{
		// Only the first instance is kept; any later one destroys its own GameObject before it can
		// register.
		if (SharedInstance != null) {
			Destroy(this.gameObject);
			return;
		}
		SharedInstance = this;
	}

	//初期化
	public void Init()
    {
        // カプセル情報表示
        InitCapsule();
        
        // メインモニタ初期化
        InitMainMonitor(Localization.Get("MAJIN_BUILDUP_TITLE"));
        m_mainMonitor.LabelTips = Localization.Get("MAJIN_BUILDUP_TIPS00");
        
        // パーツリストモニタ初期化
        InitPartsMonitor();
        
        // 魔神リスト初期化
        InitMajinList(DidTapItemMajin, null);

        // ボタンの設定
        EventDelegate.Add(GetScript<UIButton>("Btn_back").onClick, DidTapBack);
		buttonSet = gameObject.GetComponentInChildren<MajinDecideButtonSet>();
		buttonSet.Init(MajinDecideButtonSet.Mode.Select, DidTapExecution);

		TutorialController.UpdatePoint("MAJIN_BUILDUP_TOP");

		m_dummy = null;
	}
	private void Update()
	{
		// Until the buildup tutorial is cleared, the button's mode and enabled state are left as
		// the tutorial set them.
		if (!TutorialController.IsClear(TutorialDefine.MajinBuildup)) {
			return;
		}

		// モード変更
		if (m_materialList == null) {
			// With no material list open, the button opens the list; once the list is open, it
			// confirms the buildup.
			buttonSet.SetMode(MajinDecideButtonSet.Mode.Select);
		} else {
			buttonSet.SetMode(MajinDecideButtonSet.Mode.Enter);
		}

		// ボタンの有効性設定
		buttonSet.IsEnabled = IsExecution();
	}

    //魔神アイテム押下
    private void DidTapItemMajin(Majin_ListItem_Majin item)
    {
		// 無効化
		if (m_baseMajin == item.MajinData) {
			// Tapping the majin that is already the base is ignored, so SelectBaseMajin does not
			// run again for it.
			return;
		}

        // ベース魔神を変更
		SelectBaseMajin(item.MajinData, true);
	}

    //魔神素材アイテム押下
    private void DidTapItemMaterial(Majin_ListItem_Material item)
    {
		// 選択中の素材を再度選択した場合は、選択状態を解く
		if (item.IsSelect) {
			// 解除の場合は素材上限チェックを無視する
		}
		// 現在の素材合計が上限に到達している場合は、追加を許可しない
		else if ((m_baseMajin.Exp + SelectAllExp()) >= m_baseMajin.ExpLimit) {
			// Deselecting is always allowed, but adding stops once base Exp plus the selected
			// total reaches ExpLimit. For example, with Exp 900, a selected total of 100 and a
			// limit of 1000, further picks are refused.
			return;
		}

		// Totals are taken on both sides of the toggle so the preview animates from the old total
		// to the new one.
		m_demoStartExp = SelectAllExp();
        
		// 素材アイテムを切り替える
		item.IsSelect = !item.IsSelect;
        
		m_demoEndExp = SelectAllExp();

		// 簡易シミュレートする
		StopCoroutine("BuildupDemoPlay");
        // Stopping by name before restarting keeps a single preview running; the restart begins
        // from the current fields.
        StartCoroutine("BuildupDemoPlay");
	}

    //もどる
    private void DidTapBack()
    {
        Scenes.Change(ESceneID.eMAJIN_TOP);
        Sound_Manager.SE.PlaySE(ESEKind.eCANCEL);
	}

    //素材一覧戻る
    private void DidTapBackMaterialList()
	{
        if (m_materialList != null) {

			// Closing the list drops the preview difference and zeroes the shown price; the base
			// majin is unchanged.
			RemoveMaterialList();
			ClearMonitorDifference ();
			m_mainMonitor.SetLabelPrice(0);
        }

		m_dummy = null;
	}

    //パーツ入れ替え
    private void DidTapExecution()
	{
			Sound_Manager.SE.PlaySE("002_enter");
			// リスト表示にする
			if (m_materialList == null) {

				// The first press only opens the material list; the confirmation popup appears on
				// a press made while the list is open.
				InitMaterialList(DidTapItemMaterial, DidTapBackMaterialList);
			}
			// 強化を確定する
			else {

					PopupChangeInventory popup = PopupManager.Create<PopupChangeInventory>("PopupChangeInventory");
									popup.Init(
										Localization.Get("MAJIN_BUILDUP_CONFIRM"),
										() => {
											// 魔神強化APIをよびだす
											BRARIVEL.Net.ReqInventoryForgeDemon info = new BRARIVEL.Net.ReqInventoryForgeDemon();
											info.DEMON_ID = m_baseMajin.ID;
											List<long> materialList = new List<long>();
											// Inactive children are included, so a selected item
											// counts even if its row is hidden.
											foreach (Majin_ListItem_Material item in gameObject.GetComponentsInChildren<Majin_ListItem_Material>(true)) {
												if (!item.IsSelect) continue;
												materialList.Add(item.MaterialData.ID);
											}
											info.MATERIAL_LIST = materialList.ToArray();
											// On error nothing changes and the list stays open. On
											// success, the difference display is cleared before
											// BuildupPlay animates the real values.
											info.OnFinishEvent += (bError) => {
												if (bError) {
													return;
												}
												
												ClearMonitorDifferenceWithoutParam();
												StartCoroutine(BuildupPlay());
											};
											BRARIVEL.Net.NetworkManager.ConnectBy(info);
										},
										() => {});
									var money = new BRARIVEL.ItemData(30004/*円*/, 1);
									// The popup lists the held Yen against the cost from
									// SelectAllPrice.
									popup.AddItem(money.Name, BRARIVELApp.InventoryData.Yen, SelectAllPrice());

			}

        // The tutorial point is updated on both presses, whether the list was opened or the popup
        // was shown.
        TutorialController.UpdatePoint("MAJIN_BUILDUP_PLAY");
	}

    //実行可能かどうか
    private bool IsExecution()
	{
            // リスト表示
            if (m_materialList == null) {
                // ベース魔神が未選択
                if (m_baseMajin == null) {
                    // In list-select mode, execution needs a base majin that is below its level
                    // cap.
                    return false;
                }
                if (m_baseMajin.Level >= m_baseMajin.LvLimit)
                {
                    return false;
                }
            }
            // 確定モード
            else {
                // In confirm mode, execution needs at least one experience point selected and a
                // cost no higher than the held Yen.
                if (SelectAllExp() <= 0)
                {
                    return false;
                }
                if (SelectAllPrice() > BRARIVELApp.InventoryData.Yen)
                {
                    return false;
                }
            }
		return true;
	}

    //実際に強化を行う
    private IEnumerator BuildupPlay()
    {
        // 入力ロックを行う
        LockInputManager.SharedInstance.IsLock = true;

        // 強化前と強化後に元の状態を调べる
        DemonData prevDemon = m_baseMajin.Clone();
		// prevDemon is a snapshot taken before the animation changes m_baseMajin; nextDemon is
		// read from the inventory for the result popup.
		DemonData nextDemon = BRARIVELApp.InventoryData.GetDemonDataFromID(m_baseMajin.ID);

		// 変更後の経験値(レベルアップしなかった時の値)
		int toExp = m_baseMajin.Exp + SelectAllExp();
		// The target is capped at ExpLimit; for example, Exp 900 plus 300 from materials with a
		// limit of 1000 gives 1000.
		if (toExp > m_baseMajin.ExpLimit) {
			toExp = m_baseMajin.ExpLimit;
		}

		// 強化開始をシミュレート開始
		bool bWait = true;	
		// The callback clears bWait when the animation ends. Until then, each frame checks for a
		// click, which stops the animation and skips straight to the final values.
		IEnumerator coroutine = BuildupLevelupEvent(() => {
			bWait = false;
		});
		StartCoroutine(coroutine);

		while (bWait) {
			// 入力を行ったら演出をスキップし、ポップアップを開く
			if(Input.GetMouseButtonDown(0))
			{
				StopCoroutine(coroutine);
				break;
			}
			yield return null;
		}

		// シミュレート終了後、レベルが低い場合は、レベルを合わせる
		m_baseMajin.Exp = toExp;
		// After a skip, the level can lag behind Exp, so it is recomputed from ExpLevel.
		m_baseMajin.UpdateLevel(m_baseMajin.ExpLevel);
		m_majinList.UpdateList();
		ClearMonitorDifference();

		// 素材リストを閉じる
		RemoveMaterialList();
		m_dummy = null;

		// モニタの値を更新
		m_mainMonitor.SetLabelMoney(BRARIVELApp.InventoryData.Yen);
		m_mainMonitor.SetLabelPrice(0);

		// 入力ロックを解除
		LockInputManager.SharedInstance.IsLock = false;

        // 強化結果をポップアップ表示
        PopupOKMajinBuildup popup = PopupManager.Create<PopupOKMajinBuildup>("PopupOKMajin");
		// Closing the result popup reselects the base using the inventory copy read before the
		// animation.
		popup.Init(
			string.Format(Localization.Get("MAJIN_BUILDUP_RESULT"), m_baseMajin.Name),
			nextDemon,
			prevDemon,
			() =>{
				SelectBaseMajin(nextDemon);
			});

		Sound_Manager.VO.Play("vo_0012_205");//魔神強化
	}
	/// <summary>
	/// Raises m_baseMajin.Exp toward base Exp plus the material total (capped at ExpLimit), one
	/// step per frame, pausing one second at each level-up. It calls didEnd when it finishes.
	/// </summary>
	private IEnumerator BuildupLevelupEvent(System.Action didEnd=null)
	{
		// 変更後の経験値
		int exp = m_baseMajin.Exp + SelectAllExp();
		if (exp > m_baseMajin.ExpLimit) {
			exp = m_baseMajin.ExpLimit;
		}

		// 指定の経験値になったら終了する
		while (m_baseMajin.Exp != exp) {
			// レベルが上限の場合は、演出を終了する
			if (m_baseMajin.Exp >= m_baseMajin.ExpLimit) {
				break;
			}
			// 現在のレベルの上限経験値を取得
			MstRarity.Level exp0 = m_baseMajin.MstRarity.GetDemonDataFromLevel(m_baseMajin.Level);
			// A missing level entry ends the animation early; BuildupPlay then sets the final Exp
			// and level itself.
			if (exp0 == null) {
				break;
			}
			MstRarity.Level exp1 = m_baseMajin.MstRarity.GetDemonDataFromLevel(m_baseMajin.Level + 1);
			if (exp1 == null) {
				break;
			}
			// 最終時の経験値を10分割した値を一回の加算値とする
			var diff = Mathf.Max((exp1.EXP - exp0.EXP) / 10, 1);
			m_baseMajin.Exp += diff;
			if (m_baseMajin.Exp > exp) {
				m_baseMajin.Exp = exp;
			}

			// 限界経験値を超えた場合、限界経験値に合わせる
			if (m_baseMajin.Exp > exp1.EXP) {
				// Exp is held at the next level's threshold, so each level-up is shown before the
				// climb continues.
				m_baseMajin.Exp = exp1.EXP;
			}
			
			// モニターの値更新
			m_mainMonitor.SetExpRate(m_baseMajin.ExpRate);
			m_mainMonitor.SetExpNext(m_baseMajin.ExpNext);

			yield return null;
			
			// レベルアップ処理
			if (m_baseMajin.Level < m_baseMajin.ExpLevel) {
				// The level is checked a frame after Exp changes; a level-up refreshes the monitor
				// and plays the level-up and capsule effects.
				m_baseMajin.UpdateLevel(m_baseMajin.ExpLevel);

				// レベルアップ演出
				SetMonitor(m_baseMajin, true);
				
				m_mainMonitor.AnimePlayLevelup();

				m_capsule.StopAnim();
				m_capsule.PlayAnim("capsule_effect1", () => {});

				yield return new WaitForSeconds(1f);
			}
		}

		if (didEnd != null) {
			didEnd();
		}
	}
	//強化前の簡易演出
	private IEnumerator BuildupDemoPlay()
	{
		// The fields are copied at once because a later tap can overwrite them while this
		// coroutine is still running.
		var startExp = m_demoStartExp;
		var endExp = m_demoEndExp;

		// 取得額は全素材の購入額を表示しておく
		m_mainMonitor.SetLabelPrice(SelectAllPrice());

		// 差分が存在しない場合
		if (m_dummy == null) {
			// ダミーデータを作成
			m_dummy = m_baseMajin.Clone();
		}

		// The dummy restarts at the old total, capped at ExpLimit, and then moves toward the new
		// total, up when materials are added and down when removed.
		int fromExp = m_baseMajin.Exp + startExp;
		if (fromExp > m_baseMajin.ExpLimit) {
			fromExp = m_baseMajin.ExpLimit;
		}

		int toExp = m_baseMajin.Exp + endExp;
		if (toExp > m_baseMajin.ExpLimit) {
			toExp = m_baseMajin.ExpLimit;
		}
		// Reusing the dummy between taps keeps its level, and the loop below corrects the level in
		// either direction.
		m_dummy.Exp = fromExp;

		// 強化予約した経験値になるまで再生する
		while (m_dummy.Exp != toExp) {

			// 押下されて場合は終了する
			if (Input.GetMouseButtonDown(0)) {
				// A click ends the stepping, and the code after the loop jumps the dummy to the
				// target.
				break;
			}

			// 現在のレベルの上限経験値を取得
			MstRarity.Level exp0 = m_dummy.MstRarity.GetDemonDataFromLevel(m_dummy.Level);
			if (exp0 == null) {
				break;
			}
			MstRarity.Level exp1 = m_dummy.MstRarity.GetDemonDataFromLevel(m_dummy.Level + 1);
			if (exp1 == null) {
				break;
			}

			// 最終時の経験値を10分割した値を一回の加算値とする
			var diff = Mathf.Max((exp1.EXP - exp0.EXP) / 10, 1);

			// 合成素材より低い場合は、合成後の値を足す
			if (m_dummy.Exp < toExp) {
				m_dummy.Exp += diff;
				if (m_dummy.Exp > toExp) {
					m_dummy.Exp = toExp;
				}
			}
			// 合成素材を除外時は、合成後の値を引く
			else if (m_dummy.Exp > toExp) {
				m_dummy.Exp -= diff;
				if (m_dummy.Exp < toExp) {
					m_dummy.Exp = toExp;
				}
			}


			// モニターの値更新
			m_mainMonitor.SetDifferenceExpRate(m_dummy.ExpRate);

			yield return null;
			
			// レベルアップ処理
			if (m_dummy.Level < m_dummy.ExpLevel) {
				// Adding a material can level the dummy up, with a sound. Removing one can drop
				// the level back, which happens silently.
				Sound_Manager.SE.PlaySE(ESEKind.eEXP_UP);
				m_dummy.UpdateLevel(m_dummy.ExpLevel);
			}
			// レベルを超えない程度に下げた処理
			else if (m_dummy.Level > m_dummy.ExpLevel) {
				m_dummy.UpdateLevel(m_dummy.ExpLevel);
			}
			// 数値差分の更新
			SetMonitorDifference(m_dummy);
		}

		// 最後にダミー情報を予定情報にしておく
		m_dummy.Exp = toExp;
		// The dummy is set to the target even if the loop broke early, so the difference display
		// always shows the final preview.
		m_dummy.UpdateLevel(m_dummy.ExpLevel);

		// 数値差分の更新
		SetMonitorDifference(m_dummy);
	}



	// 素材の合計経験値
	private int SelectAllExp()
	{
		int result = 0;

		foreach (Majin_ListItem_Material item in gameObject.GetComponentsInChildren<Majin_ListItem_Material>(true)) {
			if (!item.IsSelect) continue;
			// ベース魔神の属性と同じ場合は2倍の経験値を提供する
			if (m_baseMajin.ElementsList[item.MaterialData.Elements] > 0) {
				result += item.MaterialData.Exp * 2;
			} else {
				result += item.MaterialData.Exp;
			}
		}
		return result;
	}
	
	// 素材の合計価格
	private int SelectAllPrice()
	{
		// Before the buildup tutorial is cleared, the buildup is free.
		if (!TutorialController.IsClear(TutorialDefine.MajinBuildup)) return 0;

		// 合成する魔神の基準レベル
		var level = m_baseMajin.Level;

		// 素材となる魔神の合計数
		int count = 0;
		foreach (Majin_ListItem_Material item in gameObject.GetComponentsInChildren<Majin_ListItem_Material>(true)) {
			if (!item.IsSelect) continue;
			count++;
		}
		// With nothing selected the cost is 0. Otherwise the cost is LEV_GRAD × base level +
		// MAT_GRAD × count; for example, 10 × 5 + 100 × 3 = 350.
		if (count == 0) return 0;

		// レベルの価格倍率
		var lavPrice = m_baseMajin.MstRarity.DEMON.FORGE.LEV_GRAD;
		// 素材の価格倍率
		var matPrice = m_baseMajin.MstRarity.DEMON.FORGE.MAT_GRAD;
		
		// 算出方法は強化対象魔神のレベル*レベル価格倍率 + 素材の合計数 * 素材価格倍率
		return lavPrice * level + matPrice * count;
	}
}
