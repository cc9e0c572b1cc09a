/*
 * Keeps the device's account identity in local save data: a random GUID hashed with SHA-1, created
 * once and saved, and a user ID assigned by the server, where 0 means no account. The constructor
 * loads the stored values, ApplyUserID saves a new ID, and Reset replaces both with a fresh GUID
 * and 0.
 */
using System;
using LitJson;

using BradeRel.Unity;

namespace BRARIVEL {
namespace Net {
	/// <summary>
	/// ユーザアカウント情報クラス
	/// </summary>
	public class UserAccountInfo : LocalSaveData
	{
		public string GUID { get; private set; }
		public int UserID { get; private set; }
        public bool Exists {
            get {
                return !(UserID == 0);
            }
        }

        public UserAccountInfo(string url) : base(url){
            this.Load();

            // GUIDを取得
            this.GUID = this.GetString("GUID");
            // When no GUID is stored yet, one is generated and saved at once, so later loads reuse
            // the same value.
            if(this.GUID == null)
            {
                // 無ければ取得し、保存

                // GUIDを作成し、SHA1でハッシュ化する
                this.GUID = NetworkUtility.GetHashWithSHA1(Guid.NewGuid().ToString());

                // データを保存
                this.Set("GUID", this.GUID);
                this.Save();
            }

            CSDebug.Log("[UserAccountInfo] GUID: " + this.GUID);

            // ユーザーIDを取得
            this.UserID = this.GetInt("UserID");

            CSDebug.Log("[UserAccountInfo] UserID: " + this.UserID);

        }

        public void ApplyUserID(int userID)
        {
            this.UserID = userID;

            // データを保存
            this.Set("UserID", this.UserID);
            this.Save();

            CSDebug.Log("[UserAccountInfo] ApplyUserID: " + userID);

        }

        public void Reset()
        {
            // GUIDを作り直し、ユーザーIDを0に
            this.GUID = NetworkUtility.GetHashWithSHA1(Guid.NewGuid().ToString());
            // Setting the ID to 0 makes Exists false until ApplyUserID stores a new ID.
            this.UserID = 0;
            this.Set("GUID", this.GUID);
            this.Set("UserID", this.UserID);
            this.Save();
        }
	}
}}
