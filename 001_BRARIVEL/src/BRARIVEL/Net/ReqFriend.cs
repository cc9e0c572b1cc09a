using LitJson;
using System.Collections.Generic;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>
    /// フレンド候補 リクエスト
    /// </summary>
	public class ReqFriendCandidate : ReqBase
    {
        public ReqFriendCandidate()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // LIMIT is sent exactly as set, with no range check here.
            return "friend/Candidate";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// 取得上限数
        /// </summary>
        public int LIMIT { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // LIMIT をverifyしません

            return true;
        }
	}

    /// <summary>
    /// フレンド申請承認 リクエスト
    /// </summary>
	public class ReqFriendHandShake : ReqBase
    {
        public ReqFriendHandShake()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // TARGET can hold several user IDs in one request.
            return "friend/HandShake";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// 申請対象のユーザーID
        /// </summary>
        public int[] TARGET { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // TARGET をverifyしません

            return true;
        }
	}

    /// <summary>
    /// フレンド一覧 リクエスト
    /// </summary>
	public class ReqFriendList : ReqBase
    {
        public ReqFriendList()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // OFFSET and LIMIT page through the list; FILTER is an int array.
            return "friend/List";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// 取得フィルタ
        /// </summary>
        public int[] FILTER { get; set; }
        
        /// <summary>
        /// 取得基準の収得件数
        /// </summary>
        public int OFFSET { get; set; }
        
        /// <summary>
        /// 取得上限数
        /// </summary>
        public int LIMIT { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // FILTER をverifyしません
            // OFFSET をverifyしません
            // LIMIT をverifyしません

            return true;
        }
	}

    /// <summary>
    /// フレンド申請拒絶 リクエスト
    /// </summary>
	public class ReqFriendRefuse : ReqBase
    {
        public ReqFriendRefuse()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // TARGET can hold several user IDs in one request.
            return "friend/Refuse";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// 申請対象のユーザーID
        /// </summary>
        public int[] TARGET { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // TARGET をverifyしません

            return true;
        }
	}

    /// <summary>
    /// フレンド申請 リクエスト
    /// </summary>
	public class ReqFriendRequest : ReqBase
    {
        public ReqFriendRequest()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // DIVISION is sent together with the target IDs.
            return "friend/Request";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// フレンド申請区分
        /// </summary>
        public int DIVISION { get; set; }
        
        /// <summary>
        /// 申請対象のユーザーID
        /// </summary>
        public int[] TARGET { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // DIVISION をverifyしません
            // TARGET をverifyしません

            return true;
        }
	}

    /// <summary>
    /// フレンド検索コード検索 リクエスト
    /// </summary>
	public class ReqFriendSearchCode : ReqBase
    {
        public ReqFriendSearchCode()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // The search code is sent as given; an empty string is not rejected.
            return "friend/SearchCode";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// フレンド検索キーコード
        /// </summary>
        public string CODE { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // CODE をverifyしません

            return true;
        }
	}

    /// <summary>
    /// フレンド閲覧デッキ情報収集 リクエスト
    /// </summary>
	public class ReqFriendShowDeck : ReqBase
    {
        public ReqFriendShowDeck()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // Each LIST entry is a ReqFriendShowDeck_SendParent.
            return "friend/ShowDeck";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// フレンドユーザーの情報
        /// </summary>
        public ReqFriendShowDeck_SendParent[] LIST { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // LIST をverifyしません

            return true;
        }
	}

    /// <summary>
    /// フレンド報告対象情報 リクエスト
    /// </summary>
	public class ReqFriendShowHistory : ReqBase
    {
        public ReqFriendShowHistory()
            : base()
        {
        }

        //--------------------------------------------------
        // API共通メソッド
        //--------------------------------------------------
        /// <summary>
        /// API名取得
        /// </summary>
        /// <returns></returns>
        public override string ApiName()
        {
            // Sends the Friend.User entries for which history is requested.
            return "friend/ShowHistory";
        }
        //--------------------------------------------------
        // リクエストデータ
        //--------------------------------------------------
        
        /// <summary>
        /// 対象フレンドユーザー情報
        /// </summary>
        public BRARIVEL.Net.Classes.Friend.User[] LIST { get; set; }

        /// <summary>
        /// リクエストの入力整合動作
        /// </summary>
        /// <returns></returns>
        public override bool IsValid()
        {
            if (!base.IsValid())
                return false;

            // LIST をverifyしません

            return true;
        }
	}
}
