/*
 * Handles the bookkeeping around a running battle: it copies summoner costs to the UI, computes a
 * battle-situation ratio, plays turn banners, saves and restores the player's placed units,
 * applies the all-units-down penalty, runs the co-op countdown, keeps a short chat/navi log and
 * relays battle events to other clients over Photon RPCs. Most methods read or change fields
 * shared across the partial class, such as the majin linked lists, the weapon list, the
 * controllers and the step state. Several methods guard themselves with a flag (m_isPenalty,
 * isCreateWeapon, m_bWeaponEffected, m_coopTimeStart) so that repeated calls act only once until
 * something else clears the flag. Network work is split by role: the battle-area leader creates
 * weapons and sends summon data, and every client still updates its own view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/*! ----- *
 * BattleMain
 *
 * ゲーム本編を統括する。
 */
public partial class BattleMain : MonoBehaviour
{
	/// <summary>
	/// Copies current and maximum cost from each side's controller into the side's data, then
	/// pushes it to the summoner cost UI. The enemy gauge is only refreshed when the enemy
	/// controller allows ether display.
	/// </summary>
	public void UpdateCost()
	{
		int playerCost = CalcCostMajins(m_playerMajins);
		int enemyCost = CalcCostMajins(m_enemyMajins);

		m_enemyData.m_cost = m_enemyCtrl.m_myCost;
		m_playerData.m_cost = m_playerCtrl.m_myCost;

		m_enemyData.m_maxCost = m_enemyCtrl.m_myCostMax;
		m_playerData.m_maxCost = m_playerCtrl.m_myCostMax;

		if (m_enemyCtrl.m_isDispEther)
		{
			m_enemySummoner.SetSummonerCostUI(m_enemyData.m_cost, m_enemyData.m_maxCost, m_EnemySkillEtherRecover );			
		}
		m_playerSummoner.SetSummonerCostUI(m_playerData.m_cost, m_playerData.m_maxCost, m_PlayerSkillEtherRecover );

		// The skill-recovery flags are cleared only after both UIs have read them, so a recovery
		// effect is shown on exactly one refresh.
		m_PlayerSkillEtherRecover = false;
		m_EnemySkillEtherRecover = false;
	}

	// 名人リスト先頭取得
	public LinkedListNode<BattleMajin> GetPlayerMajinFirstListNode()
	{
		return m_playerMajins.First;
	}
	// 名人リスト先頭取得
	public LinkedListNode<BattleMajin> GetEnemyMajinFirstListNode()
	{
		return m_enemyMajins.First;
	}
	// 協力者名人リスト先頭取得
	public LinkedListNode<BattleMajin> GetFriendMajinFirstListNode()
	{
		return m_friendMajins.First;
	}

	// 兵器リスト先頭取得
	public List<BattleWeapons> GetWeaponList()
	{
		return m_weapons;
	}
	// 戦況を戦況Managerに送信
	public void CalcBattleSituation()
	{
		// Each side gets a strength from 0 to 1: half from its HP ratio and half from its ratio of
		// living majins. Example: enemy at 50% HP with 2 of 4 majins alive scores 0.5; player at
		// full HP with 4 of 4 alive scores 1.0.
		float fEnemyHP = (float)m_enemyData.m_curHP / (float)m_enemyData.m_maxHP;
		float fPlayerHP = (float)m_playerData.m_curHP / (float)m_playerData.m_maxHP;
		float fEnemyMajin = (float)m_enemyCtrl.GetAliveMajinNum() / (float)m_enemyCtrl.GetAllMajinNum();
		float fPlayerMajin = (float)m_playerCtrl.GetAliveMajinNum() / (float)m_playerCtrl.GetAllMajinNum();

		float fEnemySt = 0.5f * fEnemyHP + 0.5f * fEnemyMajin;
		float fPlayerSt = 0.5f * fPlayerHP + 0.5f * fPlayerMajin;

		// With the example, 0.5 + 0.7 × (0.5 − 1.0) = 0.15. The raw value can run from −0.2 to
		// 1.2, so it is clamped to 0..1. Values above 0.5 mean the enemy side is stronger.
		float fSituation = 0.5f + 0.7f * (fEnemySt - fPlayerSt);
		fSituation = Mathf.Clamp(fSituation, 0.0f, 1.0f);

		// Sent to all clients, tagged with this client's battle area number so the receiver can
		// tell which area it belongs to.
		PhotonDataBase.GetInst().GetMyPhotonView().RPC("UpdateBattleSituation", PhotonTargets.All,
		PhotonDataBase.GetInst().GetMyBattleController().m_battleAreaNo, fSituation);			
	}
	// 終了処理
	public void BattleEnd(bool isWin)
	{
		// Ignored once the battle is already in result or finish, so a second call cannot flip the
		// outcome.
		if (m_mainStep != Battle.EMainStep.eResult && m_mainStep != Battle.EMainStep.eFinish)
		{
			// The loser is chosen by zeroing that side's summoner HP before the step change.
			if (isWin)
				m_enemySummoner.HP = 0;
			else
				m_playerSummoner.HP = 0;

			// バトル終了処理
			SetMainStep(Battle.EMainStep.eResult);

		}
	}

	/*****
	 * ターンの変更時に呼ばるアニメーションの再生処理
	 *****/
	public bool IsPlayAnimation()
	{
		// Reads the Animation most recently assigned by PlayTurnOnAnimation or
		// PlayTurnOffAnimation.
		if(m_animation.isPlaying)
		{
			return true;
		}
		return false;
	}

	public void ChangeTurnOnAnimation()
	{
		// Only sets the flag. Playing the turn-on banner happens elsewhere, based on this flag.
		m_bNotStartUpAnimation = true;
	}

	public void PlayTurnOffAnimation()
	{
		m_turnObj = (GameObject)Instantiate(m_prTurnOffObj);
		// Reparenting through transform.parent keeps the world scale, so the local scale is reset
		// to one on the next line to fit the UI root.
		m_turnObj.transform.parent = m_uiMng.m_rootOperate.transform;
		m_turnObj.transform.localScale = Vector3.one;

		// The banner's Animation is kept in m_animation so IsPlayAnimation can poll whether it has
		// finished.
		m_animation = m_turnObj.GetComponentInChildren<Animation>(); 
		m_animation.Play();
	}

	public void PlayTurnOnAnimation()
	{
		m_turnObj = (GameObject)Instantiate(m_prTurnOnObj);
		// Same setup as the turn-off banner, but using the turn-on prefab.
		m_turnObj.transform.parent = m_uiMng.m_rootOperate.transform;
		m_turnObj.transform.localScale = Vector3.one;

		m_animation = m_turnObj.GetComponentInChildren<Animation>(); 
		m_animation.Play();
	}


	/*****
	 * ゲーム再開機能用メソッド群
	 *****/

	// 現在場に出ている自分の名人のデータを保存する
	public void SaveMyMajinsData()
	{
		// Both lists are cleared first, then filled in step, so index i of tempMajinData and
		// tempNodePos always describe the same majin.
		GameStateManager.tempMajinData.Clear();
		GameStateManager.tempNodePos.Clear();

		// Walks the whole player list, including defeated majins, saving each majin's battle data
		// and grid position.
		for (LinkedListNode<BattleMajin> node = m_playerMajins.First; node != null; node = node.Next)
		{
			GameStateManager.tempMajinData.Add(node.Value.BtlData); 
			GameStateManager.tempNodePos.Add(node.Value.NodePos); 
		}
	}
	// 保存したバトル名人のデータを配置状態を含めて復帰する
	public void LoadTempMajinsData()
	{
		// Rebuilds one majin per saved entry from the shared prefab and places it at the saved
		// grid column and row.
		for (int i = 0; i < GameStateManager.tempMajinData.Count; i++)
		{
			// 名人オブジェクト作成
			GameObject obj = (GameObject)Instantiate(m_majinPrefab);
			m_summonedMajin = obj.GetComponent<BattleMajin>();
			
			// 名人メンバ作成
			// 名人データ流し込み
			m_summonedMajin.SetMajinData(Battle.ESummonerType.ePlayer, GameStateManager.tempMajinData[i], Battle.ETypeChooseDrop.eRandum); 
			// バトルオブジェクトリストに登録
			SetBattleObjOnNode(m_summonedMajin, GameStateManager.tempNodePos[i].column, GameStateManager.tempNodePos[i].row); 

			// Marked as already summoned so the restored majin is not treated as still summoning.
			m_summonedMajin.NodePos = GameStateManager.tempNodePos[i]; 
			m_summonedMajin.IsEndSummon = true;
		}

		// The saved data is cleared after loading, so a second call restores nothing.
		GameStateManager.tempMajinData.Clear();
		GameStateManager.tempNodePos.Clear(); 
	}

	// 先頭のバトルオブジェクト（名人）が行動を終了しているか調べる。
	public bool CheckAllMajinMoveEnd(LinkedListNode<BattleMajin> first)
	{
		// 名人を走査して、一人でも行動可能であれば、falseを返す。
		for (LinkedListNode<BattleMajin> node = first; node != null; node = node.Next)
		{
			// Scans from the given node to the end of its list. The first living majin that can
			// still move yields false. An empty list or a null start yields true.
			if(!(node.Value.IsDefeated()) && node.Value.EnableMove)
			{
				return false;
			}
		}
		return true;
	}

	// 台詞を喋らせる
	public void DispTalk(string key, bool bEnemy = false)
	{
		// GetAll returns every line registered under the key. If none exist, the key itself is
		// shown as the message, with "NAME_" + key as the speaker.
		List<string>serifs=Localization.GetAll(key) ;


		if(serifs.Count <= 0)
		{
			m_uiMng.UpdateTalkMessage(Localization.Get("NAME_" + key), key, bEnemy);
		}
		else
		{
			// Each line is sent in order. Its speaker name is looked up as "NAME_" plus that
			// line's own key.
			foreach(string serif in serifs)
			{
				  m_uiMng.UpdateTalkMessage(Localization.Get("NAME_" + serif), Localization.Get(serif), bEnemy);
			} 
		}
	}

	// アイテムリストに情報を追加
	public void AddDropList(DropItem item)
	{
		m_dropList.Add(item);

		// Each drop also notifies the tutorial progress point for item drops.
		TutorialController.UpdatePoint("BATTLE_DROP_ITEM");
	}


	// スキル演出中かどうか取得
	public bool IsPlaySkillAnim()
	{
		// Reports true as soon as any living unit is in a skill animation, checking enemy majins,
		// then player majins, then weapons. Defeated units are ignored.
		foreach (BattleMajin majin in m_enemyMajins)
		{
			if (majin.IsDefeated() || !majin.IsPlaySkillAnim())
			{
				continue;
			}

			return true;
		}

		foreach (BattleMajin majin in m_playerMajins)
		{
			if (majin.IsDefeated() || !majin.IsPlaySkillAnim())
			{
				continue;
			}

			return true;
		}


		for (int i=0; i<m_weapons.Count; ++i)
		{
			if (m_weapons[i].IsDefeated() || !m_weapons[i].IsPlaySkillAnim())
			{
				continue;
			}

			return true;
		}


		return false;
	}


	/*! ----- *
	 * ペナルティ処理
	 * 
	 * @return 召喚士が倒れたら、trueが返ります。
	 */
	private bool PenaltyCheck()
	{
		// ペナルティが発生していなかったら、処理を進める。
		if (m_isPenalty)
		{
			// Once m_isPenalty is set, later calls return true right away without checking or
			// applying anything. The flag is cleared elsewhere.
			return true;
		}
		m_isPenalty = true;

		// 自分の名人全滅
		bool isPlayerMajinAllDefeated = true;
		// A side counts as wiped out when none of its majins is alive. An empty list also counts
		// as wiped out, because the flag starts as true.
		foreach (BattleMajin playerMajin in m_playerMajins)
		{
			if (!playerMajin.IsDefeated())
			{
				isPlayerMajinAllDefeated = false;
				break;
			}
		}

		// 敵の名人が全滅しているか？
		bool isEnemyMajinAllDefeated = true;
		foreach (BattleMajin enemyMajin in m_enemyMajins)
		{
			if (!enemyMajin.IsDefeated())
			{
				isEnemyMajinAllDefeated = false;
				break;
			}
		}


		// ペナルティ処理
		// 両者が名人全滅
		if (isPlayerMajinAllDefeated && isEnemyMajinAllDefeated)
		{
			// 両者ペナルティ
			m_enemyPenaltyObj.SetActive(false);
			// Turning each penalty object off and back on restarts its effect, even if it was
			// already active.
			m_enemyPenaltyObj.SetActive(true);
			m_playerPenaltyObj.SetActive(false);
			m_playerPenaltyObj.SetActive(true);

			// ダメージも与える
			m_enemySummoner.SetDamage(sc_penaltyDamage, null, GameDefine.EHitState.eNormalHit);
			// When both sides are wiped out, both summoners take the same sc_penaltyDamage.
			m_playerSummoner.SetDamage(sc_penaltyDamage, null, GameDefine.EHitState.eNormalHit);
		}
		// 自分側のみ
		else if (isPlayerMajinAllDefeated)
		{
			m_playerPenaltyObj.SetActive(false);
			m_playerPenaltyObj.SetActive(true);

			m_playerSummoner.SetDamage(sc_penaltyDamage, null, GameDefine.EHitState.eNormalHit);
		}
		else if (isEnemyMajinAllDefeated)
		{
			m_enemyPenaltyObj.SetActive(false);
			m_enemyPenaltyObj.SetActive(true);
			m_enemySummoner.SetDamage(sc_penaltyDamage, null, GameDefine.EHitState.eNormalHit);
		}
		// 威圧感性質ＳＥ再生
		Sound_Manager.SE.PlaySE (ESEKind.eMIND_POLLUTANT, false);
		
		// 終了判定
		if (m_enemySummoner.IsDefeated() || m_playerSummoner.IsDefeated())
		{
			// If either summoner falls from the penalty, the battle moves straight to the result
			// step.
			SetMainStep(Battle.EMainStep.eResult);

			return true;
		}

		// トドメ刺されない場合は、点滅してるエフェクトだけ消す
		if (!isEnemyMajinAllDefeated)
		{
			// If no summoner fell, the effect is switched off for sides that were not penalized.
			// Penalized sides keep their effect active.
			m_enemyPenaltyObj.SetActive(false);
		}
		if (!isPlayerMajinAllDefeated)
		{
			m_playerPenaltyObj.SetActive(false);
		}
		return false;
	}

	// 協力戦タイマーをセット
	public void CoopPlayTimeReset()
	{
		// Starts a fresh countdown only when none is running. Calling this while the timer is
		// running does not reset the remaining time.
		if (!m_coopTimeStart)
		{
			m_coopPlayTime = sc_coopLimitTime;
			m_coopTimeStart = true;
			m_coopConf = false;
			m_battleConf = false;
		}
	}

	// 協力戦タイマーを初期値で停止
	public void CoopPlayTimerStop(bool force=false)
	{
		// Resets the countdown to the full limit and clears both confirm flags. The force flag
		// allows this even when the timer is not running. The label is refreshed at once, so it
		// shows the full time.
		if (m_coopTimeStart || force)
		{
			m_coopPlayTime = sc_coopLimitTime;
			m_coopTimeStart = false;
			m_coopConf = false;
			m_battleConf = false;
			CoopTimeUpdate();
		}
	}

	// 協力戦タイマー停止
	public void CoopPlayTimerPause()
	{
		if (m_coopTimeStart)
		{
			// Pausing only clears the running flag. m_coopPlayTime keeps the remaining time for
			// CoopPlayTimerRestart.
			m_coopTimeStart = false;
		}
	}

	// 協力戦タイマー再開
	public void CoopPlayTimerRestart()
	{
		// Resuming is blocked while either the co-op confirm flag or the battle confirm flag is
		// set.
		if (!m_coopTimeStart && !m_coopConf && !m_battleConf)
		{
			m_coopTimeStart = true;
		}
	}

	// 協力戦タイマー変化
	public void ChangeLimitTime(bool isEnemy)
	{
		// Exactly one of the two timer displays is shown: the co-op one on the player's side, the
		// enemy one otherwise.
		m_coopPlayLimitTimeSet.SetActive(!isEnemy);
		m_enemyLimitTimeSet.SetActive(isEnemy);
	}

	// 協力戦タイマー表示変化
	public void NoDispLimitTime()
	{
		m_coopPlayLimitTimeSet.SetActive(false);
		m_enemyLimitTimeSet.SetActive(false);
	}
	// 協力戦タイマー更新
	public void CoopTimeUpdate()
	{
		int min, sec;
		float time = m_coopPlayTime;
		// Splits the seconds into whole minutes and the remainder, both two-digit. Example: 125.7
		// seconds gives 2 and 5, shown as "02:05".
		min = (int)(time / 60.0f);
		sec = (int)(time % 60.0f);
		string sTime =min.ToString("D2") + ":" + sec.ToString("D2");

		// Both labels always get the same text, whichever one is visible.
		m_coopPlayLimitTime.text = sTime;	
		m_enemyLimitTime.text = sTime;		
	}

	public void OnOpenChatWindow()
	{
		// Only sets the open flag and plays the confirm sound. The window itself is shown
		// elsewhere.
		Sound_Manager.SE.PlaySE (ESEKind.eENTER, false);

		m_chatWindowOpen = true;
	}
	public void OnCloseChatWindow()
	{
		Sound_Manager.SE.PlaySE (ESEKind.eENTER, false);

		m_chatWindowOpen = false;		
	}
	private void InitChatMessage()
	{
		for(int i = 0; i < m_chatNaviLabel.Length; ++i) {
			// Blanks every label without touching the stored log lists.
			m_chatNaviLabel[i].text = string.Empty;
		}
	}
	private void UpdateChatMessage()
	{
		// Hides the window once the countdown drops below zero. Otherwise it subtracts the frame
		// time, so a caller running every frame makes m_chatNavi_WaitSec_Now count in seconds.
		if(m_chatNavi_WaitSec_Now < 0.0f) {
			m_chatNaviWindow.SetActive(false);
			return ;
		}
		m_chatNavi_WaitSec_Now -= Time.deltaTime;
	}
	private string GetNaviMessage(string name, string message) {
		// Gives "name:message", or just the message when the name is null or empty. A null name
		// concatenates as empty.
		string retStr = string.Empty + name;
		if(!string.IsNullOrEmpty(name)) {
				retStr += ":";
		}
		retStr += message;
		return retStr;
	}
	public void ViewChatMessage(string name, string message, Color color)
	{
		// 演出開始.
		if(m_chatNavi_WaitSec_Now <= 0.0f) {
			UITweenReset Reset = m_chatNaviWindow.gameObject.GetComponent<UITweenReset> ();
			m_chatNaviWindow.SetActive(true);
			if(null != Reset) {
				Reset.ResetTween(true);
			}
		}
		// Every message restarts the display time at sc_chatNavi_WaitSec_Max.
		m_chatNavi_WaitSec_Now = sc_chatNavi_WaitSec_Max;

		Color _color = color;
		string _name = GetNaviMessage(name, message);
		{
			int index = -1;
			// Text is split on "\n", or on "\r" if there is no "\n", and each piece becomes its
			// own log entry. Example: "A:hi\nthere" gives "A:hi" and "there".
			index = _name.IndexOf("\n");
			if(-1 ==index){
					index = _name.IndexOf("\r");
			}
			if(-1 != index) {
				string split_str = string.Empty;
				bool bEnd = false;
				while(!bEnd) {
					split_str = _name.Substring(index + 1);
					// A break at the very end adds only the text before it, so "A:hi\n" gives one
					// entry. Inner blank lines are kept, so "a\n\nb" gives "a", "" and "b".
					if(0 != split_str.Length) {
						var id_str = _name.Substring(0, index);
						m_chatNaviLabel_Log.Add(id_str);
						m_chatNaviColor_Log.Add(_color);
						index = split_str.IndexOf("\n");
						if(-1 == index){
							index = split_str.IndexOf("\r");
						}
						if(-1 != index) {
							// The index was found inside split_str, so _name is replaced with
							// split_str before the next pass uses that index.
							_name = split_str;
						}
						else {
							m_chatNaviLabel_Log.Add(split_str);
							m_chatNaviColor_Log.Add(_color);
							bEnd = true;
						}
					}
					else {
						m_chatNaviLabel_Log.Add(_name.Substring(0, index));
						m_chatNaviColor_Log.Add(_color);
						bEnd = true;
					}
				}
			} else {
				// Text with no line break is added whole, unless it is empty.
				if(0 != _name.Length) {
					m_chatNaviLabel_Log.Add(_name);
					m_chatNaviColor_Log.Add(_color);
				}
			}
		}
		
		// Trims from the front until only the last four entries remain. The label and color lists
		// are trimmed together, so they stay aligned.
		if(m_chatNaviLabel_Log.Count > 4) {
			for(int i = 0, ii = m_chatNaviLabel_Log.Count; i < ii; ++i) {
				if(m_chatNaviLabel_Log.Count <= 4) break;
				m_chatNaviLabel_Log.RemoveAt(0);
				m_chatNaviColor_Log.RemoveAt(0);
			}
		}
		
		// Copies the oldest kept entries into labels from the top. Labels beyond the log length
		// keep their previous text.
		for(int i = 0; i < m_chatNaviLabel.Length; ++i) {
			if(m_chatNaviLabel_Log.Count <= i) break;
			m_chatNaviLabel[i].text = m_chatNaviLabel_Log[i];
			m_chatNaviLabel[i].color = m_chatNaviColor_Log[i];
		}
	}

	/*! ----- *
	 * 名人追加
	 */
	public void AddCoopPlayerMajins(BattleMajin majin, int playerIndex)
	{
		// The list comes from GetCoopPlayerMajins, so the index must be 0–3. Any other index gives
		// null, and AddLast is then called on null.
		LinkedList<BattleMajin> battleMajin = GetCoopPlayerMajins(playerIndex);
		battleMajin.AddLast(majin);
	}
	// 協力戦相手反射用.
	public LinkedList<BattleMajin> GetCoopPlayerMajins(int playerIndex)
	{
		LinkedList<BattleMajin> ret = null;
		// Maps player slots 0–3 to the four per-player lists. Any other value returns null.
		switch(playerIndex)
		{
		case 0:
			ret = m_p1Majins;
			break;
		case 1:
			ret = m_p2Majins;
			break;
		case 2:
			ret = m_p3Majins;
			break;
		case 3:
			ret = m_p4Majins;
			break;
		}
		return ret;
	}

	/*! ----- *
	 * プレイファーストリストを作る
	 */
	public void CreatePFMajins()
	{
		// 初期化
		m_pfMajins.Clear();

		// Rebuilds the list in slot order p1, p2, p3, p4, keeping each list's own order and
		// skipping defeated majins.
		LinkedListNode<BattleMajin> node;

		// プレイファーストの名人リストを作る
		for (node = m_p1Majins.First; node != null; node = node.Next)
		{
			if (!node.Value.IsDefeated())
			{
				m_pfMajins.AddLast(node.Value);
			}
		}
		for (node = m_p2Majins.First; node != null; node = node.Next)
		{
			if (!node.Value.IsDefeated())
			{
				m_pfMajins.AddLast(node.Value);
			}
		}
		for (node = m_p3Majins.First; node != null; node = node.Next)
		{
			if (!node.Value.IsDefeated())
			{
				m_pfMajins.AddLast(node.Value);
			}
		}
		for (node = m_p4Majins.First; node != null; node = node.Next)
		{
			if (!node.Value.IsDefeated())
			{
				m_pfMajins.AddLast(node.Value);
			}
		}
	}

	/*
	 * ポップアップを切る
	 */
	public void RemovePopup() {
		// Does nothing when no UI manager is set.
		if(null != m_uiMng) {
			m_uiMng.SetFlagPopupClose();
		}
	}
	//////////////////////////////////////////////////////////////
	/*
	 * 出て来た名人/アイテム/装備を通知
	 */
	public void AddItemUseDemon(int demonId) {
		// These three wrappers only forward the id to the matching record method. The weapon one
		// passes its argument as an enemy weapon id.
		AddItemUseDemonID(demonId);
	}
	public void AddItemDropDemon(int demonId) {
		AddDropDemonID(demonId);
	}
	public void AddItemDropWeapon(int demonId) {
		AddDropEnemyWeaponID(demonId);
	}
	//////////////////////////////////////////////////////////////
	public void CoopCreateWeapon()
	{
		//////////////////////////////////////////
		// 複数回呼ばれる可能性あり
		if (isCreateWeapon)
		{
			// Returns early after the first call, so weapons are created at most once until
			// isCreateWeapon is cleared elsewhere.
			return;
		}
		isCreateWeapon = true;

		// Outside co-op the host plate stays blue. In co-op it becomes the Photon list index, cast
		// to the plate enum: the leader uses the area leader's owner, everyone else uses their own
		// view's owner.
		BattleUIHostPlate.EHostPlate hostPlate  = BattleUIHostPlate.EHostPlate.eBLUE;
		//////////////////////////////////////////
		// ブループレートは協力リーダかPvP
		if (GameStateManager.IsCoopPlay)
		{
			if (PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader)
			{
				int userId = PhotonDataBase.GetInst().GetLeaderPhotonView().ownerId;
				int listId = PhotonDataBase.GetListIndexByOwnerId(userId);

				hostPlate = (BattleUIHostPlate.EHostPlate)listId;
				// Only the area leader is marked as holding the battle-start score.
				m_isBattleStartScore = true;
			}
			else
			{
				int userId = PhotonDataBase.GetInst().GetMyPhotonView().ownerId;
				int listId = PhotonDataBase.GetListIndexByOwnerId(userId);

				hostPlate = (BattleUIHostPlate.EHostPlate)listId;
				m_isBattleStartScore = false;
			}
		}
		m_hostPlate.Init(hostPlate);

		// Only the area leader, or either side in PvP, creates its own weapons locally and then
		// announces them.
		if (PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader || GameStateManager.IsPvP)
		{
			foreach (PlayerWeapons weaponData in m_playerCtrl.WeaponList)
			{
				// データチェック
				if (weaponData == null)
				{
					continue;
				}

				// HPチェック
				if (weaponData.CurrentHP <= 0)
				{
					continue;
				}

				// 修理中チェック
				if (weaponData.BRARIVELWeaponData.IsRepairing)
				{
					continue;
				}

				// CoopBroken is recomputed on every call by matching the weapon's ID against
				// GameStateManager.CoopBrokenWeaponList. Weapons found there are skipped, like
				// dead or repairing ones.
				weaponData.CoopBroken = false;
				foreach (int itemId in GameStateManager.CoopBrokenWeaponList)
				{
					if (weaponData.BRARIVELWeaponData.ID == itemId)
					{
						weaponData.CoopBroken = true;
						break;
					}
				}
				// 壊れちゃん
				if (weaponData.CoopBroken)
				{
					continue;
				}

				// 諸々設定から呼出
				GameObject obj = (GameObject)Instantiate(m_weaponsPrefab);
				BattleWeapons weapon = obj.GetComponent<BattleWeapons>();
				if (GameStateManager.IsCoopPlay)
				{
					// In co-op the weapon carries this client's Photon list index. Otherwise it
					// uses index 0.
					weaponData.PlayerIndex = PhotonDataBase.GetInst().GetMyListIndex();
				}
				else
				{
					weaponData.PlayerIndex = 0;
				}
				weapon.SetWeaponsData(Battle.ESummonerType.ePlayer, weaponData, -1);
				weapon.PlayerWeaponsData = weaponData;
				// HP is taken from the stored current HP, so a damaged weapon enters the battle
				// damaged. The HP bar is then refreshed to match.
				weapon.HP = weaponData.CurrentHP;
				weapon.UpdateHpBar();
				weapon.PlayerIndex = weaponData.PlayerIndex;
				
				SetBattleObjOnNode(weapon, weaponData.Position.column, weaponData.Position.row);
				weapon.NodePos = new SNodePos(weaponData.Position.column, weaponData.Position.row);
				m_weapons.Add(weapon);

				// Co-op partners place the weapon at the same column. A PvP opponent gets the
				// column mirrored: with N columns, column c becomes N − 1 − c.
				if (GameStateManager.IsCoopPlay)
				{
					// 相手側で配置
					PhotonDataBase.GetInst().GetMyPhotonView().RPC("SummonWeapon",
					                                               PhotonTargets.Others, 
					                                               weaponData.Position.row,
					                                               weaponData.Position.column,
					                                               weaponData.SummonIndex);
				}
				else if (GameStateManager.IsPvP)
				{
					PhotonDataBase.GetInst().GetMyPhotonView().RPC("SummonEnemyWeapon",
					                                               PhotonTargets.Others, 
					                                               weaponData.Position.row,
					                                               Battle.cGridColumnNum - 1 - weaponData.Position.column,
					                                               weaponData.SummonIndex);
				}
			}
		}

		//////////////////////////////////////////
		// 相手側兵器読込
		if (GameStateManager.IsCoopPlay)
		{
			// Every co-op client, leader or not, also loads the other side's weapons.
			LoadEnemyWeapones();
		}
	}
	//////////////////////////////////////////////////////////////
	public void SetBattleLog_Damage(BattleObjBase attacked, BattleObjBase damaged)
	{
		// Logs are sent only in co-op, only when both objects are set, and only when at least one
		// of them belongs to the player side.
		if (!GameStateManager.IsCoopPlay)
		{
			return;
		}
		if (attacked == null || damaged == null)
		{
			return;
		}
		// どちらもプレイヤー側でなければ送らない
		if (attacked.Summoner != Battle.ESummonerType.ePlayer && damaged.Summoner != Battle.ESummonerType.ePlayer)
		{
			return;
		}

		int summonerIndex = -1;
		PlayerPiece.eMessageKind logKind = PlayerPiece.eMessageKind.NONE;
		string name = string.Empty;
		switch (damaged.Summoner)
		{
		case Battle.ESummonerType.ePlayer:
			{
				// When a player unit is hit, the log is filed under that unit's player index. It
				// is only written when the unit falls: majins are named, weapons are not.
				summonerIndex = damaged.PlayerIndex;
				if (damaged.HP <= 0)
				{
					if (damaged.ObjectType == Battle.EObjectType.eMajin)
					{
						name = ((BattleMajin)damaged).MajinData.Name;
						logKind = PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_SLAIN;
					}
					else if (damaged.ObjectType == Battle.EObjectType.eWeapon)
					{
						logKind = PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_SLAIN_ARMS;
					}
				}
			}
			break;
		case Battle.ESummonerType.eEnemy:
			{
				// 攻撃したプレイヤーでカウント
				summonerIndex = attacked.PlayerIndex;

				if (damaged.ObjectType == Battle.EObjectType.eMajin)
				{
					name = ((BattleMajin)damaged).MajinData.Name;
				}
				else if (damaged.ObjectType == Battle.EObjectType.eWeapon)
				{
					name = "敵兵器";
				}
				else if (damaged.ObjectType == Battle.EObjectType.eSummoner)
				{
					name = "敵帥士";
				}

				// A defeat always logs as a break. Otherwise the attack log kind depends on
				// whether the attacker is a majin or a weapon. Any other attacker type sends
				// nothing.
				if (damaged.HP <= 0)
				{
					logKind = PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_BREAKE_ENEMY;
				}
				else if (attacked.ObjectType == Battle.EObjectType.eMajin)
				{
					logKind = PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_ATTACK_MAJIN;
				}
				else if (attacked.ObjectType == Battle.EObjectType.eWeapon)
				{
					logKind = PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_ATTACK_ARMS;
				}
			}
			break;
		}

		if (logKind != PlayerPiece.eMessageKind.NONE)
		{
			// Sent to all clients. Appending "" turns a null name into an empty string before it
			// goes over the network.
			PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel_SameSpot", PhotonTargets.All, summonerIndex, (int)logKind, name+"");
		}
	}
	//////////////////////////////////////////////////////////////
	public void SetWeaponActiveMessage(BattleWeapons Weapon)
	{
		if (!GameStateManager.IsCoopPlay)
		{
			return;
		}

		// Only weapons that are not attack weapons post an activation log, under their owner's
		// player index.
		if (!Weapon.IsAttackWeapon())
		{
			PhotonDataBase.GetInst().PhotonView.RPC("SetBattleLogLabel_SameSpot", PhotonTargets.All, Weapon.PlayerIndex, (int)PlayerPiece.eMessageKind.MULTI_CHAT_BATTLE_ACTIVE_WEAPON, string.Empty);
		}
	}
	//////////////////////////////////////////////////////////////
	// SkillState OnEnter
	private void SetWeaponEffectForMajin()
	{
		// Runs once until m_bWeaponEffected is cleared elsewhere. Each majin's weapon effects are
		// cleared and then rebuilt from every living weapon.
		if (!m_bWeaponEffected)
		{
			foreach (BattleMajin majin in m_playerMajins)
			{
				majin.ClearWeaponEffect();
				foreach (BattleWeapons weapon in m_weapons)
				{
				    if (weapon.IsDefeated())
				    {
				        continue;
				    }

				    WeaponEffectData effect = weapon.GetWeaponEffectForMajin(majin, m_gridMng);
				    if (effect != null)
					{
				        majin.AddWeaponEffect(effect);
					}

				    // The heal effect is applied for every living weapon and majin pair, whether
				    // or not the previous call returned an effect.
				    weapon.SetWeaponEffectHealForMajin(majin, m_gridMng);
				}
			}

			// Enemy majins are handled the same way, against the same weapon list.
			foreach (BattleMajin majin in m_enemyMajins)
			{
				majin.ClearWeaponEffect();
				foreach (BattleWeapons weapon in m_weapons)
				{
				    if (weapon.IsDefeated())
				    {
				        continue;
				    	}

				    WeaponEffectData effect = weapon.GetWeaponEffectForMajin(majin, m_gridMng);
				    if (effect != null)
				    {
				        majin.AddWeaponEffect(effect);
				    	}

				    weapon.SetWeaponEffectHealForMajin(majin, m_gridMng);
				}
			}
			m_bWeaponEffected = true;
		}
	}

	//////////////////////////////////////////////////////////////
	public void SendInitSummonData()
	{
		NW_BattleController myBattleSystem = PhotonDataBase.GetInst().GetMyBattleController();
		// 戦闘エリアリーダーのみ実施
		if (myBattleSystem.m_isBattleAreaLeader)
		{
			foreach (PhotonUserData user in PhotonDataBase.GetInst().GetPhotonPlayerList())
			{
				if (user == null || user.gameObject == null)
				{
					continue;
				}

				NW_BattleController otherBattleSystem = user.gameObject.GetComponent<NW_BattleController>();
				// 自分の戦闘エリア一致チェック
				if (otherBattleSystem.m_battleAreaNo != myBattleSystem.m_battleAreaNo || !otherBattleSystem.m_isSummonRequest)
				{
					continue;
				}

				// 召喚データ送信
				m_playerCtrl.SendSummonData();
			}
		}
	}

	//////////////////////////////////////////////////////////////
	// TurnStart時に一度だけ設定
	private void SetEffectActivatedWeapon()
	{
		// Each weapon activated since the last turn applies its effect to both sides' majins. The
		// list is then cleared, so each activation applies exactly once.
		foreach(BattleWeapons weapon in m_activatedWeapon)
		{
			weapon.SetActivateWeaponEffect( m_playerMajins, m_gridMng );
			weapon.SetActivateWeaponEffect( m_enemyMajins, m_gridMng );
		}
		m_activatedWeapon.Clear();
	}

	//////////////////////////////////////////////////////////////
	/*! ----- *
	 * バトルパラメータ読込
	 */
	private void LoadBattleParameter()
	{
		string text_id = "Data/Parameter/Battle_Parameter";
		// Loads a JSON array from Resources. Each element is an object whose "TAG" picks the
		// setting and whose "INT" string holds its value.
		TextAsset json_text = Resources.Load(text_id) as TextAsset;
		IList json_datas = (IList)MiniJSON.Json.Deserialize(json_text.ToString());

		foreach (IDictionary json_data in json_datas)
		{
			// パラメータのタグを見て有効な値を設定
			// パラメータが増える前提で弾き処理を書く

			string tag = (string)json_data["TAG"];
			// Tags with no case here are ignored, so new entries in the data do not break loading.
			switch (tag)
			{
			// ターゲットのステータスが１以上の時、命中判定時に付加される補正値
			// 命中率を計算時に使われる
			case "DEFAULT_HIT_PROB":
				cDefaultHitProb = Util.GetIntToString((string)json_data["INT"], 0);
				break;

			// ターゲットのステータスが１以上の時、命中判定時に付加される補正値
			// クリティカル率を計算時に使われる
			case "DEFAULT_CC_PROB":
				cDefaultCCProb = Util.GetIntToString((string)json_data["INT"], 0);
				break;

			// エレメント相性計算テーブルのデータをランクに変換する時に使われる値
			// *_TH_01: rank-1とrank0の境界値
			// *_TH_02: rank-2とrank-1の境界値
			// *_TH_03: rank+1とrank0の境界値
			// *_TH_04: rank+2とrank+1の境界値
			// *_TH_05: rank+3とrank+2の境界値
			case "ELEMENT_POWER_TH_01":
				cElementPowerTH01 = Util.GetIntToString((string)json_data["INT"], 0);
				break;
			case "ELEMENT_POWER_TH_02":
				cElementPowerTH02 = Util.GetIntToString((string)json_data["INT"], 0);
				break;
			case "ELEMENT_POWER_TH_03":
				cElementPowerTH03 = Util.GetIntToString((string)json_data["INT"], 0);
				break;
			case "ELEMENT_POWER_TH_04":
				cElementPowerTH04 = Util.GetIntToString((string)json_data["INT"], 0);
				break;
			case "ELEMENT_POWER_TH_05":
				cElementPowerTH05 = Util.GetIntToString((string)json_data["INT"], 0);
				break;
			// 有利属性時の補正値
			case "ADVANT_ELEMENT_BONUS_01":
				// The bonus values are stored after dividing by cPercentNum. The thresholds and
				// the other raw values are stored without dividing.
				cAdvantElementBonus01 = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			case "ADVANT_ELEMENT_BONUS_02":
				cAdvantElementBonus02 = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			case "ADVANT_ELEMENT_BONUS_03":
				cAdvantElementBonus03 = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			case "ADVANT_ELEMENT_BONUS_04":
				cAdvantElementBonus04 = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			case "ADVANT_ELEMENT_BONUS_05":
				cAdvantElementBonus05 = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;

			// 不利属性時の補正値
			case "HANDICAP_ELEMENT_BONUS_01":
				cHandicapElementBonus01 = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			case "HANDICAP_ELEMENT_BONUS_02":
				cHandicapElementBonus02 = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			case "HANDICAP_ELEMENT_BONUS_03":
				cHandicapElementBonus03 = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			case "HANDICAP_ELEMENT_BONUS_04":
				cHandicapElementBonus04 = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			case "HANDICAP_ELEMENT_BONUS_05":
				cHandicapElementBonus05 = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;

			// ターゲットが機銃注意状態だった時、ダメージが増加する率
			case "AUTOCANNON_DAMAGE_BONUS":
				cAutocannonDamageBonus = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;

			// 土嚢発動時の防御上昇値
			case "SANDBAG_DEFENSE_BONUS":
				cSandbagDefenseBonus = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			// 壕発動時の防御上昇値
			case "DUGOUT_DEFENSE_BONUS":
				cDugoutDefenseBonus = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			// トーチカ発動時の防御上昇値
			case "PILLBOX_DEFENSE_BONUS":
				cPillBoxDefenseBonus = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			// バリケード発動時の防御上昇値
			case "BARRICADE_DEFENSE_BONUS":
				cBarricadeDefenseBonus = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			// キャンプ効果発動時の上昇値
			case "CAMP_DEFENSE_BONUS":
				cCampDefenseBonus = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;
			// キャンプ地効果発動時の命中率上昇値
			case "CAMP_AIM_BONUS":
				cCampAimBonus = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;

			// 救護テント回復量
			case "MEDICALTENT_HEAL_PARCENT":
				cMedicaltentHealParcent = Util.GetIntToString((string)json_data["INT"], 0);
				break;
			// 満月時の相手の名人を強化
			case "MOON_ENEMY_DEMON_BONUS":
				cMoonEnemyDemonBonus = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;

			// 満月時のドロップ率補正
			case "MOON_DROP_RATE_BONUS":
				cMoonDropRateBonus = Util.GetIntToString((string)json_data["INT"], 0) / cPercentNum;
				break;

			// 甲冑継続ダメージ補正									
			case "ARMOR_CONT_PARAM":
				cArmorContParam = Util.GetIntToString((string)json_data["INT"], 0);
				break;

			// 召喚士ダメージ補正
			case "SUMMONER_DAMAGE_PARAM":
				cSummonerDamageParam = Util.GetIntToString((string)json_data["INT"], 0);
				break;
			}
		}
	}

	//////////////////////////////////////////////////////////////
	void OnApplicationPause(bool pauseStatus){
		// Unity calls this on pause and resume. Only pausing is handled: it records the touched
		// majin and resets the ticker.
		if(pauseStatus == true){
			m_AppPause = true;
			m_PreTouchMajin = m_tmpMajin;
			m_uiMng.ResetTicker();
		}
	}
	//////////////////////////////////////////////////////////////
	/*! ----- *
	 * プレイヤーか判定する
	 */
	public bool IsPlayerTurn()
	{
		// チュートリアル用対策
		if (m_mainStep != Battle.EMainStep.eBattle)
		{
			// Outside the battle step this always reports the player's turn.
			return true;
		}

		return !m_isEnemy;
	}

	public void TurnStartAction()
	{
		// Charge turns are added for the player, enemy and friend lists.
		AddChargeTurnMajinsList(m_playerMajins);
		AddChargeTurnMajinsList(m_enemyMajins);
		AddChargeTurnMajinsList(m_friendMajins);

		// In co-op, the area leader also tells the other clients to add their charge turns, so
		// everyone advances together.
		if (GameStateManager.IsCoopPlay && PhotonDataBase.GetInst().GetMyBattleController().m_isBattleAreaLeader)
		{
			PhotonDataBase.GetInst().GetMyPhotonView().RPC("AddChargeTurn", PhotonTargets.Others);
		}
	}
}
