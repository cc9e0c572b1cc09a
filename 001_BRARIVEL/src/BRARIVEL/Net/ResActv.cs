using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

namespace BRARIVEL.Net
{
    /// <summary>
    /// イベント情報取得APIのレスポンスです
    /// </summary>
    public class ResActv : ResponseBase
    {
        #region Property

        /// <summary>
        /// 取得データ
        /// </summary>
        public Data DATA { get; set; }

        /// <summary>
        /// 閉じたストーリー情報
        /// </summary>
        public class Epilouge
        {
            /// <summary>
            /// アセットパス
            /// </summary>
            public string ASSET_PATH { get; set; }

            /// <summary>
            /// 開催開始日
            /// </summary>
            public string OPEN_DATE { get; set; }

            /// <summary>
            /// 開催終了日
            /// </summary>
            public string CLOSE_DATE { get; set; }

            /// <summary>
            /// 名前
            /// </summary>
            public string NAME { get; set; }

            /// <summary>
            /// この閉じたストーリーが開いているかどうか
            /// </summary>
            /// <returns/>
            public bool IsOpen()
            {
                // 開始日時を取得する
                DateTime open = DateTime.Parse(OPEN_DATE);
                // 終了日時を取得する
                DateTime close = DateTime.Parse(CLOSE_DATE);

                // 開始日時から開いていなければ
                if (NetworkManager.ServerTime.DateTime < open) return false;
                // 終了日時を迎えていれば
                if (NetworkManager.ServerTime.DateTime > close) return false;

                // 開いている
                return true;
            }
        }

        /// <summary>
        /// クエスト情報
        /// </summary>
        public class Quest
        {
            /// <summary>
            /// ナンバリング番号
            /// </summary>
            public int NO { get; set; }

            /// <summary>
            /// クエスト番号
            /// </summary>
            public int CN { get; set; }

            /// <summary>
            /// 開催開始日
            /// </summary>
            public string OPEN_DATE { get; set; }

            /// <summary>
            /// 開催終了日
            /// </summary>
            public string CLOSE_DATE { get; set; }

            /// <summary>
            /// 閉じたストーリー番号
            /// </summary>
            public int EPILOGUE { get; set; }

            /// <summary>
            /// 開いているかどうか
            /// </summary>
            /// <returns/>
            public bool IsOpen()
            {
                // 開始日時を取得する
                DateTime open = DateTime.Parse(OPEN_DATE);
                // 終了日時を取得する
                DateTime close = DateTime.Parse(CLOSE_DATE);

                // 開始日時から開いていなければ
                if (NetworkManager.ServerTime.DateTime < open) return false;
                // 終了日時を迎えていれば
                if (NetworkManager.ServerTime.DateTime > close) return false;

                // 開いている
                return true;
            }
        }

        /// <summary>
        /// 一度きりのイベント情報
        /// </summary>
        public class Once
        {
            /// <summary>
            /// ナンバリング番号
            /// </summary>
            public int NO { get; set; }

            /// <summary>
            /// クエスト番号
            /// </summary>
            public int CN { get; set; }

            /// <summary>
            /// 開催時間
            /// </summary>
            public string OPEN { get; set; }

            /// <summary>
            /// 開催終了時間
            /// </summary>
            public string CLOSE { get; set; }

            /// <summary>
            /// 開いているかどうか
            /// </summary>
            /// <returns/>
            public bool IsOpen()
            {
                // 開始日時を取得する
                DateTime open = DateTime.Parse(OPEN);
                // 終了日時を取得する
                DateTime close = DateTime.Parse(CLOSE);

                // 開始日時から開いていなければ
                if (NetworkManager.ServerTime.DateTime < open) return false;
                // 終了日時を迎えていれば
                if (NetworkManager.ServerTime.DateTime > close) return false;

                // 開いている
                return true;
            }
        }

        /// <summary>
        /// 日毎のイベント情報
        /// </summary>
        public class Daily
        {
            /// <summary>
            /// ナンバリング番号
            /// </summary>
            public int NO { get; set; }

            /// <summary>
            /// クエスト番号
            /// </summary>
            public int CN { get; set; }

            /// <summary>
            /// 開催時間
            /// </summary>
            public string OPEN { get; set; }

            /// <summary>
            /// 開催終了時間
            /// </summary>
            public string CLOSE { get; set; }

            /// <summary>
            /// 開いているかどうか
            /// </summary>
            /// <returns/>
            public bool IsOpen()
            {
                // 開始日時を取得する
                DateTime open = DateTime.Parse(OPEN);
                // 終了日時を取得する
                DateTime close = DateTime.Parse(CLOSE);

                // 開始日時から開いていなければ
                if (NetworkManager.ServerTime.DateTime < open) return false;
                // 終了日時を迎えていれば
                if (NetworkManager.ServerTime.DateTime > close) return false;

                // 開いている
                return true;
            }
        }

        /// <summary>
        /// 週毎のイベント情報
        /// </summary>
        public class Weekly
        {
            /// <summary>
            /// ナンバリング番号
            /// </summary>
            public int NO { get; set; }

            /// <summary>
            /// クエスト番号
            /// </summary>
            public int CN { get; set; }

            /// <summary>
            /// 開催曜日
            /// </summary>
            public int WEEKDAY { get; set; }
            /// <summary>
            /// DateTimeでの曜日データ
            /// </summary>
            public int DayOfWeek {
                // WEAPONDAY stores Sunday as 7, while System.DayOfWeek numbers Sunday as 0 and
                // Monday to Saturday as 1 to 6. So 7 maps to 0 and every other value passes
                // through unchanged, which lets the comparison in IsOpen work directly. For
                // example, WEAPONDAY 7 gives 0 (Sunday) and WEAPONDAY 3 gives 3 (Wednesday). A
                // stored 0 would also read as Sunday, and values above 7 never match any day.
                get
                {
                    // 日曜日の７はDateTimeの０とする
                    if (this.WEEKDAY == 7) return 0;
                    return this.WEEKDAY;
                }
            }

            /// <summary>
            /// 開催時間
            /// </summary>
            public string OPEN { get; set; }

            /// <summary>
            /// 開催終了時間
            /// </summary>
            public string CLOSE { get; set; }

            /// <summary>
            /// 開いているかどうか
            /// </summary>
            /// <returns/>
            public bool IsOpen()
            {
                // The weekday check runs before the date window, so an entry whose date range
                // covers now still reads as closed on every other day of the week. OPEN and CLOSE
                // are then parsed as full date times and compared to server time. If they carry
                // only a time of day, DateTime.Parse fills in the local current date, not the
                // server date.
                if (DayOfWeek != (int)NetworkManager.ServerTime.DateTime.DayOfWeek) return false;

                // 開始日時を取得する
                DateTime open = DateTime.Parse(OPEN);
                // 終了日時を取得する
                DateTime close = DateTime.Parse(CLOSE);

                // 開始日時から開いていなければ
                if (NetworkManager.ServerTime.DateTime < open) return false;
                // 終了日時を迎えていれば
                if (NetworkManager.ServerTime.DateTime > close) return false;

                // 開いている
                return true;
            }
        }

        /// <summary>
        /// イベント情報
        /// </summary>
        public class Data
        {
            /// <summary>
            /// イベント情報
            /// </summary>
            public Event EVENT { get; set; }
        }

        /// <summary>
        /// イベント情報
        /// </summary>
        public class Event
        {
            /// <summary>
            /// 開催中のイベントリスト
            /// </summary>
            public List[] LIST { get; set; }

            /// <summary>
            /// 毎日開催のイベントリスト
            /// </summary>
            public Daily[] DAILY { get; set; }

            /// <summary>
            /// 毎週開催のイベントリスト
            /// </summary>
            public Weekly[] WEEKLY { get; set; }

            /// <summary>
            /// 一度だけのイベントリスト
            /// </summary>
            public Once[] ONCE { get; set; }
        }

        /// <summary>
        /// 開催中のイベントリスト
        /// </summary>
        public class List
        {
            /// <summary>
            /// イベント番号
            /// </summary>
            public int EVENT_CN { get; set; }

            /// <summary>
            /// ガチャ情報
            /// </summary>
            public Gacha[] GACHA { get; set; }

            /// <summary>
            /// ガチャステップアップ情報
            /// </summary>
            public Gachastep[] GACHASTEP { get; set; }

            /// <summary>
            /// クエスト情報
            /// </summary>
            public Quest[] QUEST { get; set; }

            /// <summary>
            /// ドロップボーナス情報
            /// </summary>
            public DropBonus[] DROP_BONUS { get; set; }

            /// <summary>
            /// 開いたストーリー情報
            /// </summary>
            public Prologue PROLOGUE { get; set; }

            /// <summary>
            /// 閉じたストーリー情報
            /// </summary>
            public Epilouge EPILOGUE { get; set; }
        }

        /// <summary>
        /// ガチャ情報
        /// </summary>
        public class Gacha
        {
            /// <summary>
            /// ガチャ番号
            /// </summary>
            public int CN { get; set; }
        }

        /// <summary>
        /// ガチャステップアップ情報
        /// </summary>
        public class Gachastep
        {
            /// <summary>
            /// ガチャ番号
            /// </summary>
            public int CN { get; set; }
        }

        /// <summary>
        /// ドロップボーナス情報
        /// </summary>
        public class DropBonus
        {
            /// <summary>
            /// 魔術書番号
            /// </summary>
            public int DEMON_CN { get; set; }

            /// <summary>
            /// 贈与物アイテムの番号
            /// </summary>
            public int ITEM_CN { get; set; }

            /// <summary>
            /// 贈与物の加算数量
            /// </summary>
            public int DROP_ADD { get; set; }

            /// <summary>
            /// 贈与物の加算数量上限
            /// </summary>
            public int DROP_ADD_EXT { get; set; }
        }

        /// <summary>
        /// 開いたストーリー情報
        /// </summary>
        public class Prologue
        {
            /// <summary>
            /// アセットパス
            /// </summary>
            public string ASSET_PATH { get; set; }

            /// <summary>
            /// 開催開始日
            /// </summary>
            public string OPEN_DATE { get; set; }
            /// <summary>
            /// 開催終了日
            /// </summary>
            public string CLOSE_DATE { get; set; }
        }

        #endregion
        #region Function

        /// <summary>
        /// イベントが開催中かどうか
        /// </summary>
        public bool IsOpen(int cn)
        {
            // 一度きりのイベントリストを取得
            var onces = this.GetOnceDataFromCN(cn);
            // One-off entries are checked first, then daily, then weekly, and the first open match
            // returns true. The order only affects which list ends the search early, not the
            // result. The three helpers treat a missing schedule list as empty.
            foreach (var once in onces) {
                // 開催期間内の場合
                if ( once.IsOpen() )return true;
            }
            // 日毎のイベントリストを取得
            var dailys = this.GetDailyDataFromCN(cn);
            foreach (var daily in dailys)
            {
                // 開催期間内の場合
                if (daily.IsOpen()) return true;
            }
            // 週毎のイベントリストを取得
            var weeklys = this.GetWeeklyDataFromCN(cn);
            foreach (var weekly in weeklys)
            {
                // 開催期間内の場合
                if (weekly.IsOpen()) return true;
            }
            // An event number that appears in none of the three schedule lists always counts as
            // closed. This includes the 0 that GetEventCN returns when no event holds the quest.
            return false;
        }

        /// <summary>
        /// クエストが開催中かどうか
        /// </summary>
        public bool IsOpenQuest(int cn)
        {
            // クエストイベントリストを取得
            var quests = this.GetListDataFromQuestCN(cn);
            foreach( var quest in quests ) {
                // イベント番号を取得し開催期間内の場合
                if( IsOpen( this.GetEventCN( quest.CN ) ) && quest.IsOpen() )
                    return true;
            }
            return false;
        }

        /// <summary>
        /// ガチャが開催中かどうか
        /// </summary>
        public bool IsOpenGacha(int cn)
        {
            // ガチャイベントリストを取得
            var gachas = this.GetListDataFromGachaCN(cn);
            // Each element is an event number, so this calls the IsOpen(int) overload. The draw
            // counts as open if any event that lists it is open now.
            foreach (var gacha in gachas)
            {
                // イベント番号を取得し開催期間内の場合
                if (IsOpen(gacha))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// ガチャステップが開催中かどうか
        /// </summary>
        public bool IsOpenGachastep(int cn)
        {
            // ガチャイベントリストを取得
            var gacha = this.GetListDataFromGachastepCN(cn);
            // Each element is an event number, so this checks the event schedule only. Step-up
            // entries carry no date window of their own.
            foreach (var gacha_i in gacha)
            {
                // イベント番号を取得し開催期間内の場合
                if (this.IsOpen(gacha_i))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// アイテムドロップボーナスイベントが開催中かどうか
        /// </summary>
        public bool IsOpenDropBonus(int cn)
        {
            // ドロップボーナスイベントリストを取得
            var drop_bonus = this.GetListDataFromDropBonus(cn);
            // Each element is a whole event entry, so its EVENT_CN is passed to the schedule
            // check.
            foreach (var i in drop_bonus)
            {
                // イベント番号を取得し開催期間内の場合
                if (this.IsOpen(i.EVENT_CN))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 指定した魔人番号からドロップボーナスイベント情報を取得する
        /// </summary>
        public DropBonus[] GetDropBonusData(int cn) {
            // ドロップ情報
            var dropList = new List<DropBonus>();
            // 全てのイベント情報から取得
            foreach (var e in this.DATA.EVENT.LIST) {
                // 開催中でなければ
                if( !IsOpen(e.EVENT_CN) )continue;
                // ドロップボーナスがなければ
                if (e.DROP_BONUS == null) continue;
                // 指定した魔人番号が一致している
                foreach (var d in Array.FindAll<DropBonus>(e.DROP_BONUS, (DropBonus a) => { return a.DEMON_CN == cn; })) {
                    // Bonuses are collected from every open event, so one demon can receive
                    // several entries. Duplicates are kept, and the caller decides how to combine
                    // them.
                    dropList.Add( d );
                }
            }
            // The result is empty, never null, when nothing matches. However, a null DATA, EVENT
            // or LIST throws before the result is reached.
            return dropList.ToArray();
        }

        /// <summary>
        /// 閉じたストーリー情報を獲得する
        /// </summary>
        public List<Epilouge> GetEpilougeList()
        {
            var list = new List<Epilouge>();

            // ストーリー解放状況を取得
            var mi = new MissionInfo();
            // Epilogues are hidden entirely until the Diary mission is cleared, whatever the event
            // state.
            mi.SetFrom(  MissionInfo.EType.Diary );
            // ストーリーが解放されていなければ
            if( !mi.IsClear )return list;


            // The null checks run against the cached ACTV response, but the loop below reads
            // this.DATA. The two are only the same object when this instance is the cached one.
            var response = NetworkManager.ResponseCache.ACTV;
            // レスポンスが無い場合
            if (response == null) return list;
            // データがない場合
            if (response.DATA == null) return list;
            // イベントリストがない場合
            if (response.DATA.EVENT == null) return list;
            // イベントリストがない場合
            if (response.DATA.EVENT.LIST == null) return list;

            // すべてのイベントリストからチェック
            foreach (var e in DATA.EVENT.LIST) {
                // イベントを取得
                bool eventOpen = IsOpen(e.EVENT_CN);
                // 閉じたストーリー情報なし or イベント閉じてたら
                if (e.EPILOGUE == null || !eventOpen || !e.EPILOGUE.IsOpen())
                    continue;
                // 閉じたストーリー情報
                list.Add(e.EPILOGUE);
            }
            return list;
        }

        /// <summary>
        /// ガチャ情報から指定した番号のイベントを抜き出し
        /// イベント番号を返す
        /// </summary>
        public int[] GetListDataFromGachaCN(int cn)
        {
            var resList = new List<int>();
            // An event with a null GACHA array is treated as having no draws, like the drop-bonus
            // lookup.
            foreach (var i in DATA.EVENT.LIST)
            {
                // ガチャ情報を取得
                var gacha = Array.Find<Gacha>(i.GACHA ?? new Gacha[0], (Gacha a) => { return a.CN == cn; });
                // ガチャ情報がない場合
                if (gacha == null) continue;
                // リストに追加
                resList.Add(i.EVENT_CN);
            }
            return resList.ToArray();
        }

        /// <summary>
        /// ガチャステップ情報から指定した番号のイベントを抜き出し
        /// イベント番号を返す
        /// </summary>
        public int[] GetListDataFromGachastepCN(int cn)
        {
            var resList = new List<int>();
            // A null GACHASTEP array on any event is treated as empty, just as with GACHA
            // above.
            foreach (var i in DATA.EVENT.LIST)
            {
                // ガチャ情報を取得
                var gacha = Array.Find<Gachastep>(i.GACHASTEP ?? new Gachastep[0], (Gachastep a) => { return a.CN == cn; });
                // ガチャ情報がない場合
                if (gacha == null) continue;
                // リストに追加
                resList.Add(i.EVENT_CN);
            }
            return resList.ToArray();
        }

        /// <summary>
        /// ドロップボーナス情報から指定した番号のイベントを抜き出す
        /// </summary>
        public List[] GetListDataFromDropBonus(int cn)
        {
            var resList = new List<List>();
            // Events without DROP_BONUS are skipped instead of throwing.
            foreach (var i in DATA.EVENT.LIST)
            {
                // ドロップボーナスがない場合
                if (i.DROP_BONUS == null) continue;

                // ドロップボーナス情報を取得
                var gacha = Array.Find<DropBonus>(i.DROP_BONUS, (DropBonus a) => { return a.DEMON_CN == cn; });
                // ドロップボーナス情報がない場合
                if (gacha == null) continue;
                // リストに追加
                resList.Add(i);
            }
            // This returns whole event entries rather than event numbers, because IsOpenDropBonus
            // needs EVENT_CN from each entry.
            return resList.ToArray();
        }

        /// <summary>
        /// 指定したクエスト番号からイベント番号を返す
        /// </summary>
        public int GetEventCN(int questCN)
        {
            // The first event in LIST holding the quest wins. Later events with the same quest
            // number are never returned.
            foreach (var i in DATA.EVENT.LIST)
            {
                // クエスト情報を取得
                var q = Array.Find<Quest>(i.QUEST ?? new Quest[0], (Quest a) => { return a.CN == questCN; });
                // クエスト情報がない場合
                if (q == null) continue;
                // イベント番号の返し
                return i.EVENT_CN;
            }
            // A return of 0 means no event holds the quest. IsOpen(0) is then false unless a
            // schedule entry has CN 0.
            return 0;
        }

        /// <summary>
        /// クエスト情報から指定した番号のイベントを抜き出し
        /// </summary>
        public Quest[] GetListDataFromQuestCN(int cn)
        {
            var resList = new List<Quest>();
            // Only the first matching Quest from each event is collected, so the result has at
            // most one entry per event.
            foreach (var i in DATA.EVENT.LIST)
            {
                // クエスト情報を取得
                var quest = Array.Find<Quest>(i.QUEST ?? new Quest[0], (Quest a) => { return a.CN == cn; });
                // クエスト情報がない場合
                if (quest == null) continue;
                // リストに追加
                resList.Add(quest);
            }
            return resList.ToArray();
        }

        /// <summary>
        /// 一度だけのイベントリスト情報から指定した番号のイベントを抜き出し
        /// </summary>
        public Once[] GetOnceDataFromCN(int cn)
        {
            var resList = new List<Once>();
            // A missing ONCE, DAILY or WEEKLY list in the response is treated as empty here, as
            // in CheckEvent.
            foreach (var i in DATA.EVENT.ONCE ?? new Once[0])
            {
                // 指定した番号でない場合
                if (i.CN != cn) continue;
                // リストに追加
                resList.Add(i);
            }
            return resList.ToArray();
        }

        /// <summary>
        /// 日毎のイベントリスト情報から指定した番号のイベントを抜き出し
        /// </summary>
        public Daily[] GetDailyDataFromCN(int cn)
        {
            var resList = new List<Daily>();
            foreach (var i in DATA.EVENT.DAILY ?? new Daily[0])
            {
                // 指定した番号でない場合
                if (i.CN != cn) continue;
                // リストに追加
                resList.Add(i);
            }
            return resList.ToArray();
        }

        /// <summary>
        /// 週毎のイベントリスト情報から指定した番号のイベントを抜き出し
        /// </summary>
        public Weekly[] GetWeeklyDataFromCN(int cn)
        {
            var resList = new List<Weekly>();
            foreach (var i in DATA.EVENT.WEEKLY ?? new Weekly[0])
            {
                // 指定した番号でない場合
                if (i.CN != cn) continue;
                // リストに追加
                resList.Add(i);
            }
            return resList.ToArray();
        }

        /// <summary>
        /// イベントが存在しているかチェック
        /// </summary>
        public bool CheckEvent()
        {
            // 有効期限中の一度きりのイベントリストから検索
            if (DATA != null && DATA.EVENT != null && DATA.EVENT.ONCE != null) {
                // Every level is null-checked, so a partial or empty response yields false instead
                // of throwing.
                foreach (var event_once in DATA.EVENT.ONCE) {
                    // 開催中
                    if (event_once.IsOpen()) return true;
                }
            }
            // 日毎のイベントから検索
            if (DATA != null && DATA.EVENT != null && DATA.EVENT.DAILY != null)
            {
                foreach (var event_day in DATA.EVENT.DAILY)
                {
                    // 開催中
                    if (event_day.IsOpen()) return true;
                }
            }
            // 週毎のイベントから検索
            if (DATA != null && DATA.EVENT != null && DATA.EVENT.WEEKLY != null)
            {
                foreach (var event_week in DATA.EVENT.WEEKLY )
                {
                    // 開催中
                    if (event_week.IsOpen()) return true;
                }
            }
            // This reports whether any scheduled entry is open now, regardless of its event
            // number.
            return false;
        }

        /// <summary>
        /// 渡されたクエストＩＤからイベントリストを返す
        /// </summary>
        public List GetListFromQuestCN( int questCN )
        {
            // A missing level returns null rather than throwing, so callers must handle null.
            if (this.DATA == null) return null;
            if (this.DATA.EVENT == null) return null;
            if (this.DATA.EVENT.LIST == null) return null;

            // Events with a null QUEST are skipped, and the first event holding the quest number
            // is returned.
            return Array.Find<List>(
                this.DATA.EVENT.LIST,
                i => ( i.QUEST != null && Array.Find<Quest>(i.QUEST, j=>j.CN == questCN) != null )
                );
        }

        /// <summary>
        /// Jsonをパースして自クラスに格納する
        /// </summary>
        /// <param name="json">Jsonパーサインスタンス</param>
        public override ResponseBase Parse(JsonReader json)
        {
            return JsonMapper.ToObject<ResActv>(json);
        }

        #endregion
    }
}
