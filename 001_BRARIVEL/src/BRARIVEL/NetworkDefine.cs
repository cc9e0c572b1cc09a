namespace BRARIVEL {
namespace Net {
    /// <summary>
    /// Server endpoint settings and file names for local save data.
    /// </summary>
    public class NetworkDefine
    {
        /// <summary>
        /// Enum order must match ServerUrlTbl order: each value's integer is its index in the
        /// table.
        /// </summary>
        public enum ServerType
        {
            /// <summary>
            /// 1）ローカル開発
            /// </summary>
            LocalDevelop,
            /// <summary>
            /// 2）ローカルデバック（CI）
            /// </summary>
            LocalDebug,
            /// <summary>
            /// 3）ローカル本番確認
            /// </summary>
            LocalProductionCheck,
            /// <summary>
            /// 4）ローカルアップル確認
            /// </summary>
            LocalAppleCheck,
            /// <summary>
            /// 7）処理申請
            /// </summary>
            PublicSubmitRom,
            /// <summary>
            /// 8）ステージング
            /// </summary>
            PublicStaging,
            /// <summary>
            /// 9）アップル審査
            /// </summary>
            PublicAppleCheck,
            /// <summary>
            /// 6）オンライン
            /// </summary>
            Public
        }

        /// <summary>
        /// 参照先URLなど (10.2)
        /// </summary>
        public static readonly string[] ServerUrlTbl =
            {
                "http://172.31.9.122/brarivel", // 1) ローカル開発
                "http://172.31.9.123/brarivel", // 2) ローカルデバック（CI）
                "http://172.31.9.125/brarivel", // 3) ローカル本番確認
                "http://172.31.9.124/brarivel", // 4) ローカルアップル確認
                "http://203.0.113.10/brarivel/", // 7) 処理申請
                "http://203.0.113.11/brarivel/", // 8) ステージング
                "http://203.0.113.12/brarivel", // 9) アップル審査
                "http://api.service.example/brarivel/" // 6) オンライン
            };


        /// <summary>
        /// File name joined to a base path; it begins with a slash for that reason.
        /// </summary>
        public const string SaveDataPathForUserAccount = "/00000001.dat";

        // マスタデータバージョン情報保存パス
        public const string SaveDataPathForMasterDataVer = "/00000002.dat";

        /// <summary>
        /// Suffix appended when computing request hashes; server and client must use the same
        /// value.
        /// </summary>
        public const string HashKeySuffix = "YOUR_HASH_KEY_SUFFIX";

    }

}
}
