using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace BRARIVEL.Net
{
    /// <summary>
    /// フレンドマルチ戦績レスポンス
    /// </summary>
    public class ResFriendWarRecord : ResponseBase
    {
        #region Property

        /// <summary>
        /// フレンド戦績リスト
        /// </summary>
        public List[] LIST { get; set; }

        /// <summary>
        /// フレンド戦績情報
        /// </summary>
        public class List
        {
            #region Property

            /// <summary>
            /// ユーザID
            /// </summary>
            public int USER_ID { get; set; }

            /// <summary>
            /// 戦績情報
            /// </summary>
            public WarRecord[] WAR_RECORD { get; set; }

            #endregion
            #region Function

            /// <summary>
            /// Recordテーブル情報を取得する
            /// </summary>
            public WarRecord GetRecordDataFromCN( int cn )
            {
                // Returns the first record with this category number, or null if none matches. A
                // null WAR_RECORD array yields null.
                if( WAR_RECORD == null )
                    return null;
                var data = Array.Find<WarRecord>(
                    WAR_RECORD,
                    i => i.CN == cn
                    );
                if( data == null )
                    return null;
                return data;
            }

            /// <summary>
            /// Recordテーブルの戦績の値を取得する
            /// </summary>
            public int GetRecordValue( int cn )
            {
                var data = GetRecordDataFromCN( cn );
                // A missing category reads as 0, so callers cannot tell "no record" apart from a
                // real value of 0.
                if( data == null )
                    return 0;
                return data.VALUE;
            }
            #endregion
        }

        /// <summary>
        /// 戦績情報
        /// </summary>
        public class WarRecord
        {
            #region Property

            /// <summary>
            /// 戦績分類番号
            /// </summary>
            public int CN { get; set; }

            /// <summary>
            /// 戦績数値
            /// </summary>
            public int VALUE { get; set; }

            #endregion
        }
        #endregion

        #region Function

        /// <summary>
        /// ユーザIDから戦績情報を抜き出す
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List GetListDataFromUserID( int id )
        {
            // A missing list yields null instead of throwing.
            if( LIST == null )
                return null;

            // The first entry with this user ID wins. Returns null if no entry matches.
            var list = Array.Find<List>(
                LIST,
                i => i.USER_ID == id
                );

            if( list == null )
                return null;

            return list;
        }

        /// <summary>
        /// Jsonをパースして自クラスに格納する
        /// </summary>
        /// <param name="json">Jsonパーサインスタンス</param>
        public override ResponseBase Parse(JsonReader json)
        {
            return JsonMapper.ToObject<ResFriendWarRecord>(json);
        }

        #endregion
    }


}
