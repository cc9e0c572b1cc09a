/*
 * Holds the signed-in player's state as server response objects passed in through the UpdateFrom
 * overloads, and exposes it as read-only properties that combine those responses with the
 * master-data rank table. Rank-derived values such as ExpDiff, ExpRate, MaxLife and MaxCost look
 * up the table row whose RANK equals the current rank or the next one. Action points are the
 * server's AP.NOW plus a local recovery counter, m_recoverAP, which UpdateRecoveryAP and the
 * APTimeText getter advance against NetworkManager.ServerTime, so reading APTimeText or NowAP can
 * change state. War-record counts are cached in a dictionary filled from the history response.
 * Achievement responses rotate through a previous and a current list of completed entries.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

using BRARIVEL.Net;
using BRARIVEL.Net.Master;

namespace BRARIVEL
{
    /// <summary>
    /// ユーザーデータ.
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// The name of the user.
        /// </summary>
        public string Name { get { return m_resData.NAME; } }
        /// <summary>
        /// Unlike SearchCode, this getter and the other plain ones dereference m_resData directly,
        /// so they need UpdateFrom(ResUser) to have run first.
        /// </summary>
        public string InviteCode { get { return m_resData.INV_CODE; } }
        public string SearchCode { get  
            {
                // Returns an empty string before any user response has been stored.
                if (m_resData == null)
                    return string.Empty;
                return m_resData.TRS_CODE; 
            }
        }
        public string OneWord { get { return m_resData.STATUS.ONE_WORD; } }
        /// <summary>
        /// The rank.
        /// </summary>
        public int Rank { get { return m_resData.STATUS.RANK; } }
        /// <summary>
        /// The nc.
        /// </summary>
        public int NC { get { return m_resAchieveData.NC; } }
        /// <summary>
        /// The number of the present.
        /// </summary>
        public int PresentCount
        {
            get
            {
                // Zero until a present response has been stored.
                if (m_resPresentData == null)
                    return 0;
                return m_resPresentData.COUNT;
            }
        }
        /// <summary>
        /// The number of the not read letter.
        /// </summary>
        public int NotReadLetterCount
        {
            get
            {
                // Zero until a letter response has been stored; NR is returned as the unread
                // count.
                if (m_resLetterData == null)
                    return 0;

                return m_resLetterData.NR;
            }
        }

        /// <summary>
        /// Recently cleared mission info.
        /// </summary>
        public MissionInfo RecentClearedMission = null;

        /// <summary>
        /// The rank exp.
        /// </summary>
        public int RankExp { get { return m_resData.STATUS.RANK_EXP; } }

        /// <summary>
        /// あと何EXP稼げばランクアップするか.
        /// </summary>
        public int ExpDiff
        {
            get
            {
                // Finds the rank-table row for the next rank. The EXP still needed is that row's
                // EXP minus RankExp: a next-rank EXP of 500 with RankExp 320 gives 180.
                MstUser.Rank nextRankData = Array.Find(MasterDataManager.SharedInstance.Cache.USER.RANK,
                    i => i.RANK == Rank + 1);

                // With no next row, a table no longer than Rank+1 is treated as max rank and
                // RankExp itself is returned. With 50 rows and Rank 50, 50 <= 51 holds. Otherwise
                // the result is 0.
                if (nextRankData == null)
                {
                    // 最大ランク
                    if (MasterDataManager.SharedInstance.Cache.USER.RANK.Length <= (Rank + 1))
                        return RankExp;
                    else
                        return 0;
                }
                else
                    return nextRankData.EXP - RankExp;
            }
        }

        /// <summary>
        /// 次のランクまでの進捗率.
        /// </summary>
        public float ExpRate
        {
            get
            {
                // Progress runs from the current rank's EXP threshold to the next one. Thresholds
                // 200 and 500 with RankExp 320 give (320-200)/(500-200) = 0.4.
                MstUser.Rank nextRankData = Array.Find(MasterDataManager.SharedInstance.Cache.USER.RANK,
                    i => i.RANK == Rank + 1);

                MstUser.Rank currentRankData = Array.Find(MasterDataManager.SharedInstance.Cache.USER.RANK,
                    i => i.RANK == Rank);

                // At max rank, by the same length test as ExpDiff, the rate is a full 1. Any other
                // rank without a next row gives 0.
                if (nextRankData == null)
                {
                    // 最大ランク
                    if (MasterDataManager.SharedInstance.Cache.USER.RANK.Length <= (Rank + 1))
                        return 1;
                    else
                        return 0;
                }
                else
                    return (RankExp - currentRankData.EXP) / (float)(nextRankData.EXP - currentRankData.EXP);
            }
        }

        /// <summary>
        /// The life rate.
        /// </summary>
        public float LifeRate { get { return Life / (float)MaxLife; } }

        /// <summary>
        /// The life.
        /// </summary>
        public int Life { get { return m_resData.BATTLE.LIFE; } }

        /// <summary>
        /// The max life.
        /// </summary>
        public int MaxLife
        {
            get
            {
                // Max life and deck capacity come from the rank-table row for the current rank,
                // not from the user response, so both change whenever Rank changes.
                MstUser.Rank currentRankData = Array.Find(MasterDataManager.SharedInstance.Cache.USER.RANK,
                    i => i.RANK == Rank);

                return currentRankData.BATTLE.LIFE;
            }
        }

        /// <summary>
        /// The max cost.
        /// </summary>
        public int MaxCost
        {
            get
            {
                MstUser.Rank currentRankData = Array.Find(MasterDataManager.SharedInstance.Cache.USER.RANK,
                    i => i.RANK == Rank);

                return currentRankData.DECK.CAPACITY;
            }
        }

        /// <summary>
        /// The achieve cn.
        /// </summary>
        public AchieveData[] AchieveCNs
        {
            get
            {
                // Gathers achievements that are cleared but not yet collected. It reads three
                // sources in order: the plain list, the quest story entries and the quest chapter
                // entries. Each source passes its own number, 0, 1 or 2, to the AchieveData
                // constructor.
                List<AchieveData> achieveCNs = new List<AchieveData>();

                // m_resAchieveData itself is not null-checked, so an achievement response must
                // already be stored. Missing sub-lists are skipped.
                if (m_resAchieveData.LIST != null)
                {
                    foreach (ResAchieve.List i in m_resAchieveData.LIST)
                    {
                        AchieveData data = new AchieveData(i, 0);
                        if (data.IsClear == true && data.IsCollected == false)
                            achieveCNs.Add(data);
                    }
                }

                if (m_resAchieveData.QUEST != null &&
                    m_resAchieveData.QUEST.STORY != null)
                {
                    foreach (ResAchieve.List i in m_resAchieveData.QUEST.STORY)
                    {
                        AchieveData data = new AchieveData(i, 1);
                        if (data.IsClear == true && data.IsCollected == false)
                            achieveCNs.Add(data);
                    }
                }

                if (m_resAchieveData.QUEST != null &&
                    m_resAchieveData.QUEST.CHAPTER != null)
                {
                    foreach (ResAchieve.List i in m_resAchieveData.QUEST.CHAPTER)
                    {
                        AchieveData data = new AchieveData(i, 2);
                        if (data.IsClear == true && data.IsCollected == false)
                            achieveCNs.Add(data);
                    }
                }
                return achieveCNs.ToArray();
            }
        }

        public int MaxAP
        {
            get
            {
                // Zero until a user response is stored. APRate checks this before dividing.
                if (m_resData != null)
                    return m_resData.STATUS.AP.MAX;
                return 0;
            }
        }

        public int NowAP
        {
            get
            {
                if (m_resData != null)
                {
                    // When the server already reports full AP, the locally counted recovery is
                    // dropped, so CurrentAP then reads exactly MAX.
                    if (m_resData.STATUS.AP.NOW == m_resData.STATUS.AP.MAX)
                    {
                        m_recoverAP = 0;
                    }
                    return m_resData.STATUS.AP.NOW;
                }

                return 0;
            }
        }

        /// <summary>
        /// 復帰中も加味した現在のAP.
        /// </summary>
        /// <value>The current AP.</value>
        public int CurrentAP
        {
            get
            {
                // NowAP is evaluated before m_recoverAP, so its reset takes effect in the same
                // sum. With NOW 10 and MAX 10 the result is 10, even if the counter was 2.
                if (m_resData != null)
                    return NowAP + m_recoverAP;
                return 0;
            }
        }

        /// <summary>
        /// The loginbonus time.
        /// </summary>
        public DateTimeOffset LoginbonusTime
        {
            get
            {
                // Without a stored next date this returns the default DateTimeOffset value rather
                // than parsing. Otherwise the text saved by UpdateFrom(ResLoginbonus) is parsed
                // as-is.
                if (string.IsNullOrEmpty(m_loginbonusServerTime) == true)
                    return new DateTimeOffset();
                return DateTimeOffset.Parse(m_loginbonusServerTime);
            }
        }

        public float APRate
        {
            get
            {
                // MaxAP is tested first, so a zero maximum yields 0 instead of dividing. For
                // example, CurrentAP 7 of MaxAP 20 gives 0.35.
                if (MaxAP == 0) return 0.0f;
                if (m_resData != null)
                    return CurrentAP / (float)MaxAP;
                return 0.0f;
            }
        }

        /// <summary>
        /// d is elapsed seconds, and RECV_ITV is used as milliseconds. With d = 250 and RECV_ITV =
        /// 120000, 250000/120000 truncates to 2 recoveries.
        /// </summary>
        public void UpdateRecoveryAP(double d)
        {
            // 回復回数
            int recoverTimes = (int)((d * 1000) / m_resData.STATUS.AP.RECV_ITV);
            m_recoverAP += recoverTimes;
            // 超過分考慮
            if (m_recoverAP + NowAP > m_resData.STATUS.AP.MAX)
            {
                m_recoverAP -= CurrentAP - m_resData.STATUS.AP.MAX;
            }
            // Advances the shared server clock by the same d, keeping ServerTime in step with the
            // counted recovery.
            NetworkManager.ServerTime = NetworkManager.ServerTime.AddSeconds(d);
            // 回復の割り切れない分
            double remainSec = d - ((m_resData.STATUS.AP.RECV_ITV * recoverTimes) / 1000d);
            m_endTime = NetworkManager.ServerTime.AddSeconds(-remainSec);
            DateTimeOffset recvNext = System.DateTimeOffset.Parse(m_resData.STATUS.AP.RECV_NEXT);
            TimeSpan span = recvNext.Subtract(NetworkManager.ServerTime);
        }

        /// <summary>
        /// Server time at which the latest locally counted recovery finished; APTimeText measures
        /// the running interval from here.
        /// </summary>
        private DateTimeOffset m_endTime;

        // 足らない分は実行時に計算
        public string APTimeText
        {
            get
            {
                // Produces an mm:ss countdown to the next AP point. It shows 00:00 when AP is full
                // either by the server value or with the local counter.
                if (NowAP == MaxAP)
                    return "00:00";
                if (CurrentAP == MaxAP)
                    return "00:00";
                if (m_resData == null || m_resData.STATUS == null || m_resData.STATUS.AP == null)
                    return "00:00";
                // RECV_NEXT is parsed with a +09:00 offset appended, then compared with
                // NetworkManager.ServerTime.
                DateTimeOffset recvNext = System.DateTimeOffset.Parse(m_resData.STATUS.AP.RECV_NEXT + " +09:00");
                TimeSpan span = recvNext.Subtract(NetworkManager.ServerTime);
                if (span > TimeSpan.Zero)
                {
                    // 普通に計算できる時は、復帰中フラグを折っておく
                    m_recoverAP = 0;
                    // The TimeSpan text is parsed back into a DateTimeOffset so that the mm:ss
                    // format can be applied. For example, a span of 00:03:25 shows 03:25.
                    return System.DateTimeOffset.Parse(span.ToString()).ToString("mm:ss");
                }
                else
                {
                    // ピッタリ回復
                    if (span.TotalMilliseconds < 1000 && m_recoverAP == 0)
                    {
                        m_recoverAP = 1;
                        m_endTime = NetworkManager.ServerTime;
                        return "00:00";
                    }
                    // 超過が分からないと計算できない
                    if (m_recoverAP >= 1)
                    {
                        // From here on, the countdown depends only on local time. The remaining
                        // time is RECV_ITV minus the time since m_endTime: a 120000 ms interval
                        // with 45000 ms elapsed shows 01:15.
                        span = NetworkManager.ServerTime.Subtract(m_endTime);
                        // 回復中
                        if ((int)span.TotalMilliseconds < m_resData.STATUS.AP.RECV_ITV)
                        {
                            return DateTimeOffset.Parse(new TimeSpan(0, 0, 0, 0, m_resData.STATUS.AP.RECV_ITV - (int)span.TotalMilliseconds).ToString()).ToString("mm:ss");
                        }
                        else if (span.TotalMilliseconds >= m_resData.STATUS.AP.RECV_ITV)
                        {
                            m_endTime = NetworkManager.ServerTime;
                            m_recoverAP += 1;
                            return "00:00";
                        }
                    }
                }
                // Reached when the server time has passed by a second or more and no local
                // recovery has been counted yet.
                return "00:00";
            }
        }

        /// <summary>
        /// The loginbonus.
        /// </summary>
        public List<RewardData> Loginbonus { get { return m_loginbonusData; } }
        /// <summary>
        /// The benediction cn.
        /// </summary>
        public int BenedictionCN
        {
            get
            {
                // Returns 0 when there is no user data or benediction data, or when REMAIN is 0.
                // Otherwise it returns CN, which BenedictionDetail looks up.
                if (m_resData == null)
                    return 0;
                if (m_resData.BENEDICTION == null)
                    return 0;
                if (m_resData.BENEDICTION.REMAIN == 0)
                    return 0;
                return m_resData.BENEDICTION.CN;
            }
        }
        /// <summary>
        /// The benediction detail.
        /// </summary>
        public string BenedictionDetail
        {
            get
            {
                // Matches the master benediction row whose CN equals BenedictionCN. It returns an
                // empty string when the master data, its list or a matching row is absent.
                MstBenediction mstData = MasterDataManager.SharedInstance.Cache.BENEDICTION;
                if (mstData == null || mstData.LIST == null)
                    return string.Empty;
                MstBenediction.List benedictionData = Array.Find(mstData.LIST,
                    i => i.CN == BenedictionCN);
                if (benedictionData == null)
                    return string.Empty;
                return benedictionData.DETAIL;
            }
        }

        /// <summary>
        /// The coop military exploits.
        /// </summary>
        public int CoopMilitaryExploits
        {
            get
            {
                if (m_resData != null && m_resData.STATUS != null)
                {
                    return m_resData.STATUS.TACTICS_RANK;
                }
                return 0;
            }
        }

        /// <summary>
        /// The coop join times.
        /// </summary>
        public int CoopJoinTimes
        {
            get
            {
                // The coop and PvP counters read m_warRecord by fixed record ids: 10001 to 10005
                // for coop and 20001 to 20003 for PvP. An id not yet stored reads as 0. These are
                // the same ids that UpdateFrom(ResHistory) loads.
                return m_warRecord.ContainsKey(10001) ? m_warRecord[10001] : 0;
            }
        }

        /// <summary>
        /// The coop fisrt times.
        /// </summary>
        public int CoopFirstTimes
        {
            get
            {
                return m_warRecord.ContainsKey(10002) ? m_warRecord[10002] : 0;
            }
        }

        /// <summary>
        /// The coop second times.
        /// </summary>
        public int CoopSecondTimes
        {
            get
            {
                return m_warRecord.ContainsKey(10003) ? m_warRecord[10003] : 0;
            }
        }

        /// <summary>
        /// The coop third times.
        /// </summary>
        public int CoopThirdTimes
        {
            get
            {
                return m_warRecord.ContainsKey(10004) ? m_warRecord[10004] : 0;
            }
        }

        /// <summary>
        /// The coop forth times.
        /// </summary>
        public int CoopForthTimes
        {
            get
            {
                return m_warRecord.ContainsKey(10005) ? m_warRecord[10005] : 0;
            }
        }

        public int PVPStartTimes
        {
            get
            {
                return m_warRecord.ContainsKey(20001) ? m_warRecord[20001] : 0;
            }
        }

        public int PVPWinTimes
        {
            get
            {
                return m_warRecord.ContainsKey(20002) ? m_warRecord[20002] : 0;
            }
        }

        public int PVPLoseTimes
        {
            get
            {
                return m_warRecord.ContainsKey(20003) ? m_warRecord[20003] : 0;
            }
        }




        /// <summary>
        /// The escape last pv p.
        /// </summary>
        public string EscapeLastPvP
        {
            get
            {
                // Checked for null along the whole chain. An empty string covers both missing data
                // and an empty value.
                if (m_resData == null ||
                    m_resData.STATUS == null ||
                    m_resData.STATUS.PVP == null ||
                    string.IsNullOrEmpty(m_resData.STATUS.PVP.ESCAPE_LAST) == true)
                    return string.Empty;
                return m_resData.STATUS.PVP.ESCAPE_LAST;
            }
        }

        public void UpdateFrom(BRARIVEL.Net.ResHistory data)
        {
            // The history response is always stored. War records are refreshed only when an
            // achievement response is already present and the history has WAR_RECORD; otherwise
            // m_warRecord keeps its earlier counts.
            m_resHistoryData = data;

            if (m_resAchieveData != null && m_resHistoryData.WAR_RECORD != null)
            {
                SetRecord(10001);
                SetRecord(10002);
                SetRecord(10003);
                SetRecord(10004);
                SetRecord(10005);

                // PVP
                SetRecord(20001);
                SetRecord(20002);
                SetRecord(20003);
            }
        }

        /// <summary>
        /// Copies the VALUE of the war record whose CN is n into m_warRecord. When the record is
        /// missing, an existing count is left unchanged, and a 0 entry is created only if n was
        /// never stored.
        /// </summary>
        void SetRecord(int n)
        {
            ResHistory.WarRecord data = Array.Find(m_resHistoryData.WAR_RECORD,
                i => i.CN == n);
            if (data != null && m_warRecord.ContainsKey(n) == true)
                m_warRecord[n] = data.VALUE;
            else if (data != null && m_warRecord.ContainsKey(n) == false)
                m_warRecord[n] = data.VALUE;
            else if (data == null && m_warRecord.ContainsKey(n) == true)
            {

            }
            else if (data == null && m_warRecord.ContainsKey(n) == false)
                m_warRecord[n] = 0;
        }

        /// <summary>
        /// Latest server responses. Each UpdateFrom overload replaces its own field wholesale, and
        /// the getters read these fields directly.
        /// </summary>
        private BRARIVEL.Net.ResUser m_resData;
        private BRARIVEL.Net.ResGet m_resGetData;
        private BRARIVEL.Net.ResAchieve m_resAchieveData;
        private BRARIVEL.Net.ResHistory m_resHistoryData;
        private BRARIVEL.Net.ResPresent m_resPresentData;
        private BRARIVEL.Net.ResLetter m_resLetterData;
        /// <summary>
        /// Grows with every ResGet that carries presents; no shown code clears it. Loginbonus
        /// exposes this same list instance.
        /// </summary>
        private List<RewardData> m_loginbonusData = new List<RewardData>();
        /// <summary>
        /// Cached war-record counts keyed by record id. Entries survive history updates that lack
        /// some records.
        /// </summary>
        private Dictionary<int, int> m_warRecord = new Dictionary<int, int>();

        public void UpdateFrom(BRARIVEL.Net.ResUser data)
        {
            m_resData = data;
        }

        public void UpdateFrom(BRARIVEL.Net.ResPresent data)
        {
            m_resPresentData = data;
        }

        public void UpdateFrom(BRARIVEL.Net.ResLetter data)
        {
            m_resLetterData = data;
        }

        /// <summary>
        /// Next login-bonus date as text, or empty; LoginbonusTime parses it.
        /// </summary>
        string m_loginbonusServerTime;
		/// <summary>
		/// AP points counted locally since the server's last report. CurrentAP adds it to NOW,
		/// UpdateRecoveryAP and APTimeText adjust it, and it is reset when AP reads full.
		/// </summary>
		int m_recoverAP = 0;
        public void UpdateFrom(BRARIVEL.Net.ResLoginbonus data)
        {
            // The next date is read from NetworkManager.ResponseCache.LOGINBONUS.STATUS. A missing
            // status or an empty NEXT_DATE stores an empty string, which LoginbonusTime treats as
            // no date.
            var loginbonusStatus = NetworkManager.ResponseCache.LOGINBONUS.STATUS;
            if (loginbonusStatus != null && string.IsNullOrEmpty(loginbonusStatus.NEXT_DATE) == false)
                m_loginbonusServerTime = loginbonusStatus.NEXT_DATE;
            else
                m_loginbonusServerTime = string.Empty;
        }

        /// <summary>
        /// Updates from.
        /// </summary>
        /// <param name="data">Data.</param>
        public void UpdateFrom(BRARIVEL.Net.ResGet data)
        {
            m_resGetData = data;

            // A response without presents only replaces m_resGetData.
            if (data.PRESENT != null && data.PRESENT.Length > 0)
            {
                bool flagFunction = true;

                foreach (BRARIVEL.Net.ResGet.GetPresent presentData in data.PRESENT)
                {
                    flagFunction = flagFunction || (presentData.DEMON != null && presentData.DEMON.Length > 0);
                    flagFunction = flagFunction || (presentData.ITEM != null && presentData.ITEM.Length > 0);
                    flagFunction = flagFunction || (presentData.JUNK != null && presentData.JUNK.Length > 0);
                    flagFunction = flagFunction || (presentData.MATERIAL != null && presentData.MATERIAL.Length > 0);
                    flagFunction = flagFunction || (presentData.PARTS != null && presentData.PARTS.Length > 0);
                    flagFunction = flagFunction || (presentData.WEAPON != null && presentData.WEAPON.Length > 0);
                }

                if (flagFunction == true)
                {
                    if (data.PRESENT != null && data.PRESENT.Length > 0)
                    {
                        // Each present is wrapped in a RewardData and appended in response order.
                        for (int i = 0; i < data.PRESENT.Length; ++i)
                            m_loginbonusData.Add(new RewardData(data.PRESENT[i]));
                    }
                }
            }
        }

		/// <summary>
		/// Appends completed achievements (IsComplete) from the plain list and then from the quest
		/// story and chapter lists. The sources are numbered 0, 1 and 2 as in AchieveCNs.
		/// </summary>
		void Add(BRARIVEL.Net.ResAchieve data, List<AchieveData> list)
		{
			if (data.LIST != null)
			{
				foreach (ResAchieve.List resAchieveData in data.LIST)
				{
					AchieveData achieveData = new AchieveData(resAchieveData, 0);
					if (achieveData.IsComplete == true)
						list.Add(achieveData);
				}
			}

            if (data.QUEST != null && data.QUEST.STORY != null)
            {
                foreach (ResAchieve.List resAchieveData in data.QUEST.STORY)
                {
                    AchieveData achieveData = new AchieveData(resAchieveData, 1);
                    if (achieveData.IsComplete == true)
                        list.Add(achieveData);
                }
            }

			if (data.QUEST != null && data.QUEST.CHAPTER != null)
			{
				foreach (ResAchieve.List resAchieveData in data.QUEST.CHAPTER)
				{
					AchieveData achieveData = new AchieveData(resAchieveData, 2);
					if (achieveData.IsComplete == true)
						list.Add(achieveData);
				}
			}
		}

        bool m_skipFlag;
        public void SkipAchieveData()
        {
            // Makes the next UpdateFrom(ResAchieve) return without storing anything, and swaps the
            // previous list for a new empty one.
            m_skipFlag = true;
            m_previousCompList = new List<AchieveData>();
        }

        /// <summary>
        /// Completed achievements from the two most recently stored achievement responses.
        /// </summary>
        private List<AchieveData> m_currentCompList;
        private List<AchieveData> m_previousCompList;
		public void UpdateFrom(BRARIVEL.Net.ResAchieve data)
		{
            // A pending skip consumes this response entirely, including the m_resAchieveData
            // assignment, and clears itself.
            if (m_skipFlag)
            {
                m_skipFlag = false;
                return;
            }

			m_resAchieveData = data;
			
			// The first response fills only the previous list and the second fills the current
			// one. After that, current is copied into previous and then refilled. Responses A, B
			// and C therefore leave previous holding B's completions and current holding C's.
			if (m_previousCompList == null)
			{
				m_previousCompList = new List<AchieveData>();
				Add(data, m_previousCompList);
			}
			else if (m_previousCompList != null && m_currentCompList == null)
			{
				m_currentCompList = new List<AchieveData>();
				Add(data, m_currentCompList);
			}
			else if (m_previousCompList != null && m_currentCompList != null)
			{
				m_previousCompList.Clear();
				
				foreach (AchieveData achieve in m_currentCompList)
				{
					m_previousCompList.Add(achieve);
				}
				
				// Cleared only after the copy, since previous now holds these same AchieveData
				// objects.
				m_currentCompList.Clear();
				
				Add(data, m_currentCompList);
			}
		}
    }
}
