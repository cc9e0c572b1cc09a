using UnityEngine;
using System;
using LitJson;

namespace BRARIVEL.Net {
	/// <summary>
	/// フレンドレスポンスです
	/// </summary>
	public class ResFriend : ResponseBase {

		#region Property

		/// <summary>
		/// フレンド所持上限数
		/// </summary>
		public int LIMIT { get; set; }

		/// <summary>
		/// フレンドリストです
		/// </summary>
		public Friend[] LIST { get; set; }

		/// <summary>
		/// フレンド依頼受付情報です
		/// </summary>
		public Recieve RECIEVE { get; set; }

		/// <summary>
		/// フレンド依頼情報です
		/// </summary>
		public Request REQUEST { get; set; }

		/// <summary>
		/// フレンド登録を依頼可能なユーザのリストです
		/// </summary>
		public Friend[] CANDIDATE { get; set; }

		/// <summary>
		/// 取得してきたユーザの情報
		/// </summary>
		public class Status
		{
            /// <summary>
            /// つぶやき情報
            /// </summary>
            public string ONE_WORD { get; set; }

            /// <summary>
            /// 最終ログイン時間
            /// </summary>
            public string LAST_LOGIN { get; set; }

            /// <summary>
            /// テキストから最終ログイン時間を求める
            /// </summary>
            public string GetLastLoginFromText()
            {
                // Server time minus the last login. Only the largest whole unit is shown. For
                // example, 1 day 5 hours gives 1日前, 3 hours 40 minutes gives 3時間前, and 59 seconds
                // gives 0分前.
                var span = NetworkManager.ServerTime.DateTime - DateTime.Parse(LAST_LOGIN);
                // TimeSpan.Days is the whole-day part, so 23 hours still falls through to the hour
                // check.
                if( span.Days > 0 )
                    return string.Format( "{0}日前", span.Days.ToString() );
                if( span.Hours > 0 )
                    return string.Format( "{0}時間前", span.Hours.ToString() );
                // A login timestamp later than server time gives a negative span, which reaches
                // this line with a negative minute count.
                return string.Format("{0}分前", span.Minutes.ToString());
            }
		}

		/// <summary>
		/// フレンド情報
		/// </summary>
		public class Friend
		{
			/// <summary>
			/// ユーザ番号
			/// </summary>
			public int ID { get; set; }

			/// <summary>
			/// ユーザ名
			/// </summary>
			public string NAME { get; set; }

			/// <summary>
			/// ユーザランク
			/// </summary>
			public int RANK { get; set; }

            /// <summary>
            /// マルチ時の相性ランク
            /// </summary>
            public int TAC_RANK { get; set; }

			/// <summary>
			/// デッカン相性
			/// </summary>
			public int CORRELATION { get; set; }

            /// <summary>
            /// 招待コード
            /// </summary>
            public string INV_CODE { get; set; }

			/// <summary>
			/// ステータス情報
			/// </summary>
			public Status STATUS { get; set; }
		}

		/// <summary>
		/// フレンド依頼受付情報
		/// </summary>
		public class Recieve
		{
			/// <summary>
			/// フレンド依頼数
			/// </summary>
			public int COUNT { get; set; }

			/// <summary>
			/// フレンド依頼リスト
			/// </summary>
			public Friend[] LIST { get; set; }
		}

		/// <summary>
		/// フレンド依頼情報
		/// </summary>
		public class Request
		{
			/// <summary>
			/// フレンド依頼上限数
			/// </summary>
			public int LIMIT { get; set; }

			/// <summary>
			/// フレンド依頼数
			/// </summary>
			public int COUNT { get; set; }

			/// <summary>
			/// フレンド依頼リスト
			/// </summary>
			public Friend[] LIST { get; set; }
		}

		/// <summary>
		/// 未フレンド情報
		/// </summary>
		public class Candidate
		{
			/// <summary>
			/// ユーザ番号
			/// </summary>
			public int ID { get; set; }

			/// <summary>
			/// ユーザ名
			/// </summary>
			public string NAME { get; set; }

			/// <summary>
			/// ユーザランク
			/// </summary>
			public int RANK { get; set; }

			/// <summary>
			/// デッカン相性
			/// </summary>
			public int CORRELATION { get; set; }

			/// <summary>
			/// ステータス情報
			/// </summary>
			public Status STATUS { get; set; }
		}

		/// <summary>
		/// 傾向情報
		/// </summary>
		public class DeckTrend
		{
			/// <summary>
			/// 射程
			/// </summary>
			public int RANGE { get; set; }

			/// <summary>
			/// 五行属性配置傾向
			/// </summary>
			public int ELEMENTAL { get; set; }

			/// <summary>
			/// 傾向率
			/// </summary>
			public int RATE { get; set; }

			/// <summary>
			/// 現在配置さている総数
			/// </summary>
			public int TOTAL { get; set; }
		}

        #endregion

        #region Function

        /// <summary>
        /// データをキャッシュに転送します
        /// </summary>
        public override void ApplyToLocal() {
            // ローカルに落とし込む
            if (BRARIVELApp.FriendData != null) {
                // Nothing is copied when the friend cache does not exist yet.
                BRARIVELApp.FriendData.UpdateFrom(this);
            }
        }


		/// <summary>
		/// Jsonをパースして自クラスに格納する
		/// </summary>
		/// <param name="json">Jsonパーサインスタンス</param>
		override public ResponseBase Parse( JsonReader json ) {
			return JsonMapper.ToObject<ResFriend>( json );
		}
        #endregion
	}
}
