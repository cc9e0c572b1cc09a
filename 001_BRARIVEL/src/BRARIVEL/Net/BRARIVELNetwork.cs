/*
 * Sets up the client's network layer. UpdateFrom copies the API URL, asset URL and Photon settings
 * into the base manager's static fields, and Awake falls back to the public server if no API URL
 * was set before it ran. Before normal parsing, a MASTER block in a response is unwrapped, split
 * into entries and written to master data. Request hashes are SHA-1 over the text plus a fixed
 * salt.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BRARIVEL.Net
{
	public class BRARIVELNetwork : NetworkManager
	{
		public static UserAccountInfo UserAccount {get; private set;}
		public static NetworkDefine.ServerType CurrentServerType {get; private set;}
		public static string AssetURL {get {return CurrentAssetURL; }}

		public static void UpdateFrom( ResPath data )
		{
			CurrentServerURL = data.API;
			CurrentAssetURL = data.ASSET;
			CurrentPhotonAppID = data.PHOTON.ID;
			CurrentPhotonVer = data.PHOTON.VER;
		}

		protected override void Awake()
		{
			base.Awake();
			
			// The account info is bound to a file in the permanent data directory.
			UserAccount = new UserAccountInfo( BradeRel.Unity.CSSystem.PermanentDirectoryPath + "/00000001.dat" );
			if( string.IsNullOrEmpty( CurrentServerURL ) ) {
			// サーバーアドレスが未設定の場合は本番サーバに
			SetAccessServer( NetworkDefine.ServerType.Public );
			}

			ResponseCache.IgnoreList.Add("POPUP");
			ResponseCache.IgnoreList.Add("MASTER");
		}

		protected void Start()
		{
			EnableDebugMode = false;
		}

		public static void StartServerSelect(System.Action onSelectedDelegate = null)
		{
			// No selection step happens here; the callback, when given, runs at once.
			if (onSelectedDelegate != null) onSelectedDelegate();
		}

		public override void OnPreParseResponseData (Dictionary<string, char[]> data)
		{
			if (data.ContainsKey("MASTER"))
			{
				// DATAのプロパティだけ剥がす
				var json = data["MASTER"];
				(json)[System.Array.IndexOf(json, '{')] = ' ';// 先頭の"{"を取る
				(json)[System.Array.LastIndexOf(json, '}')] = ' ';// 末尾の"}"を取る
				// "\"DATA\": is 7 characters, so the loop below blanks exactly that key, leaving
				// its value exposed as the top-level entries for SplitJsonData.
				int index = NetworkUtility.ContainsStringAtCharArray(json, "\"DATA\":");// "DATA"をさがす
				if (index >= 0)
				{
					for (int a = 0; a < 7; a++)
					{
						(json)[index + a] = ' '; 
					}
				}
				var parsedData= NetworkUtility.SplitJsonData(json);
				// MASTER is removed so the later parse does not see it again; only generation 0 is
				// collected.
				json = null; data.Remove("MASTER"); System.GC.Collect(0);
				foreach(var v in parsedData)
				{
					BradeRel.Unity.CSDebug.Log("[BRARIVELNetwork] Write MasterData: "+v.Key);
					BRARIVEL.Net.Master.MasterDataManager.SharedInstance.WriteToFile(v.Key, v.Value);
				}
			}
		}

		public override string CreateHashForRequest (string text)
		{
			return NetworkUtility.GetHashWithSHA1(text + "HASH_SALT_PLACEHOLDER");
		}

		public static void SetAccessServer( NetworkDefine.ServerType type )
		{
			CurrentServerType = type;
			// The enum's integer value is used as the index into ServerUrlTbl.
			NetworkManager.CurrentServerURL = NetworkDefine.ServerUrlTbl[ (int)type ];
		}
	}
}
