namespace BRARIVEL.Net
{
	/// <summary>
	/// These numbers match the codes in server responses, so keep the values when editing.
	/// </summary>
	public static class NetSysDefine
	{
		public static readonly int PlatformID = 2;
		
		/// <summary>
		/// This is fixed to the Android build, together with PlatformID.
		/// </summary>
		public static readonly string DeviceType = "Android";

		// API応答のステータス定数
		public enum APIState		: int
		{
		    SUCCESS = 1,                // 操作成功
		    ERROR   = -1                // エラー発生
		}
		
		// セッション状態定数
		public enum SessionState	: int
		{
		    SUCCESS  = 1,				// 処理成功
		    RESET    = 2,               // セッション再発行
		    ERROR    = -1,              // エラー発生
		    /// <summary>
		    /// COUNTER_ERROR is separate from a general ERROR.
		    /// </summary>
		    COUNTER_ERROR = -2,         // セッションカウンターエラー
		}
		
		// サーバー状態定数
		public enum ServerState		: int
		{
		    /// <summary>
		    /// Only OPEN means normal public access. Lower values restrict access.
		    /// </summary>
		    STOP        = 0,            // 停止中
		    DEBUG       = 1,            // デバッグモードのみアクセス可能
		    MAINTENANCE = 2,            // メンテナンス中のためアクセス不可
		    LIMITED     = 3,            // 現在アクセスが混みあってます
		    APPLYING    = 4,            // ユーザー受付前
		    OPEN        = 5,            // 公開中
		}
		
		public enum ClosingAction	: int
		{
		    NONE     = 0,               // 標準の挙動
		    DISP     = 1,               // Web画面表示
		    PROGRESS = 2,               // 進行状況
		    CANCEL   = 3,               // キャンセル
		    RETRY    = 4,               // リトライ
		    TITLE    = 5,               // タイトルファイル画面
		    OPENURL  = 6,               // 指定したURL先に飛ぶ
		    PURCHASE = 7,               // 課金処理
		    SHOP     = 8,               // （公式のみ）ガチャ画面
		    HOME     = 9,               // ホーム画面 
		}

		// アカウントロック定数
		public enum AccountLock		: int
		{
		    NONE        = 0,            // ロックされていない
		    INFINITY    = 1,            // 永久BAN
		    LIMIT       = 2,            // 日付制限
		}
	}
}
