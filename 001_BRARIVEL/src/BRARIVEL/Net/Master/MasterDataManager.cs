/*
 * Keeps master data in memory and in per-ID files on disk, and moves it between the server, those
 * files and the in-memory MasterData. Awake publishes the component as SharedInstance and creates
 * the version table and an empty Cache, so until then Master reads null and IsLoading reads false.
 * DownloadFromServer sends the stored version of each requested ID, and WriteToFile stores a
 * received JSON only when its VER differs from the recorded one. Loading from disk runs on at most
 * one worker Thread at a time, tracked by the thread field. That worker parses files into Cache
 * and calls the finish callback from its own thread.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using BradeRel.Unity;
using BRARIVEL.Net;

namespace BRARIVEL.Net.Master
{
    /// <summary>
    /// マスターデータのディスクキャッシュを管理します。
    /// サーバーよりマスターデータをダウンロード後、もしくはメモリー上にキャッシュされているマスターデータを
    /// オンメモリー上のマスターデータへディスクキャッシュを使い高速反映します。
    /// </summary>
    public class MasterDataManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the static Master and IsLoading properties read through it.
        /// </summary>
        public static MasterDataManager SharedInstance;
        /// <summary>
        /// Version strings per master name, kept in their own file. DownloadFromServer and
        /// WriteToFile read it; Update and DebugRemoveAll change it.
        /// </summary>
        private MasterDataVersion dataVersion;

        /// <summary>
        /// マスターデータ ディスク ファイル復元用スレッド
        /// </summary>
        public Thread thread = null;

        /// <summary>
        /// ディスクから展開、保存したマスターデータ管理情報
        /// </summary>
        public MasterData Cache { get; private set; }

        /// <summary>
        /// マスターデータ ディスクキャッシュ対象 ディレクトリパス
        /// </summary>
        private static string storagePath
        {
            get { return CSSystem.CachesDirectoryPath; }
        }

        /// <summary>
        /// ゲームではこのデータを参照します
        /// </summary>
        public static MasterData Master
        {
            get { return SharedInstance == null ? null : SharedInstance.Cache; }
        }

        /// <summary>
        /// キャッシュロード中であるか。同時に複数回のロードは許されない
        /// </summary>
        public static bool IsLoading
        {
            // Both load methods refuse to start while thread is non-null. Each worker clears it
            // only as its last step, after calling the callback.
            get { return SharedInstance == null ? false : SharedInstance.thread != null; }
        }

        void Awake()
        {
            SharedInstance = this;
            dataVersion = new MasterDataVersion(CSSystem.PermanentDirectoryPath + "/00000002.dat");
            Cache = new MasterData();
        }

        ///マスターデータキャッシュを更新する
        /// <summary>
        /// ネットワークからマスターデータをダウンロードします。
        /// ダウンロード完了後、キャッシュに保存も行います。
        /// </summary>
        /// <param name='onFinishDelegate'>PopupMasterは複数への引き渡しにて使う</param>
        public void DownloadFromServer(System.Action<bool> onFinishDelegate, params MasterData.ID[] list)
        {
            ReqMasterList req = new ReqMasterList();
            // Keys are the enum names of the IDs, so a repeated ID in list writes the same key
            // twice and is sent once.
            req.MASTER = new Dictionary<string, string>();
            foreach (MasterData.ID id in list)
            {
                string name = System.Enum.GetName(typeof (MasterData.ID), id);
                // Each ID goes out with the version last recorded by WriteToFile. With none
                // recorded, the string "0" is sent instead.
                req.MASTER[name] = dataVersion.GetString(name);
                if (string.IsNullOrEmpty(req.MASTER[name]))
                {
                    req.MASTER[name] = "0";
                }
            }
            
            // The callback is attached to the request's finish event, so it runs with the
            // request's error flag when OnFinish is raised.
            req.OnFinishEvent += onFinishDelegate;
            NetworkManager.ConnectBy(req);
        }

        /// <summary>
        /// マスターデータキャッシュをファイルのみから復元する
        /// </summary>
        /// <param name='onFinishDelegate'>PopupMasterは複数への引き渡しにて使う</param>
        public void LoadToAllCacheFromFile(System.Action<bool> onFinishDelegate = null)
        {
            // While a worker is running, the call is only logged and onFinishDelegate is not
            // called for this attempt.
            if (IsLoading)
            {
                CSDebug.LogError("[MasterDataManager] Not support Multiple-load!");
            }
            else
            {
                // 別スレッドでディスクキャッシュから展開
                thread = new Thread(new ParameterizedThreadStart(ThreadProc_LoadToAllCacheFromFile));
                // The callback travels as the thread argument. A null callback is allowed and is
                // skipped at the end of the worker.
                thread.Start(onFinishDelegate);
            }
        }
        
        /// <summary>
        /// マスターデータキャッシュをネットワークからダウンロードと保存を試み、
        /// 最新のファイルをディスクキャッシュから展開する
        /// </summary>
        /// <param name='onFinishDelegate'>PopupMasterは複数への引き渡しにて使う</param>
        public void LoadToCacheFromFile(MasterData.ID ID, System.Action<bool> onFinishDelegate)
        {
            CSDebug.Log("[MasterDataManager] LoadToCacheFromFile: " + ID);
            // Downloads just this one ID first; the lambda runs when that request finishes, with
            // isError taken from the request.
            DownloadFromServer((bool isError) => {
                if (isError == false)
                {
                    // A successful download is not enough: the file for this ID must now exist on
                    // disk, otherwise the result is turned into an error.
                    if (ExistsLocalFile(ID))
                    {
                        if (IsLoading)
                        {
                            CSDebug.LogError("[MasterDataManager] Exist other thread!");
                        }
                        else
                        {
                            // 別スレッドでディスクキャッシュから展開
                            thread = new Thread(new ParameterizedThreadStart(ThreadProc_LoadToCacheFromFile));
                            // The ID and callback travel together in an object array, which the
                            // worker unpacks by position: index 0 is the ID, index 1 the callback.
                            thread.Start(new System.Object[] { ID, onFinishDelegate });
                            return;
                        }
                    }
                    else
                    {
                        CSDebug.LogError("[MasterDataManager] Does not exist file on server!   " + ID);
                        isError = true;
                    }
                }
                // The callback fires here only when no worker was started; a started worker
                // calls it once it finishes.
                if (onFinishDelegate != null)
                {
                    onFinishDelegate(isError);
                }
            }, ID);
        }

        /// マスターデータをディスクキャッシュに保存する
        /// <summary>
        /// ネットワークから取得したJSONデータのJSONファイルへキャッシュを行います
        /// </summary>
        /// <param name='json'>JSON データ</param>
        public void WriteToFile(string name, char[] json)
        {
            // Reads the VER value out of the raw JSON. When it equals the recorded version for
            // this name, nothing is written.
            string ver = new string(NetworkUtility.ExtractObjectDataFromJSON(json, "VER"));
            if(dataVersion.IsLatestEdition(name, ver))
                return;
            
            // The file name comes from the ID that MasterData.GetID maps the name to. The version
            // is recorded only after the write returns, so a write that throws leaves the old
            // version in place and the next download writes again.
            FileUtility.WriteToJsonFileWith3DES(json, GetFilePath((MasterData.ID)MasterData.GetID(name)), true);
            dataVersion.Update(name, ver);
        }
        
        /// マスターデータをディスクキャッシュに保存する
        /// <summary>
        /// ネットワークから取得したJSONデータのJSONファイルへキャッシュを行います
        /// </summary>
        /// <param name='json'>JSON データ</param>
        public void WriteToFile(string name, char[] json, int offset, int length)
        {
            string ver = new string(NetworkUtility.ExtractObjectDataFromJSON(json, "VER"));
            if(dataVersion.IsLatestEdition(name, ver))
                return;
            
            // Writes only the given range of the buffer, while VER is still looked up across the
            // whole array.
            FileUtility.WriteToJsonFileWith3DES(json, offset, length,
                GetFilePath((MasterData.ID)MasterData.GetID(name)), true);
            dataVersion.Update(name, ver);
        }

        /// <summary>
        /// マスターデータIDからディスクキャッシュのファイルパスを取得
        /// </summary>
        string GetFilePath(MasterData.ID ID)
        {
            // The path is the cache directory plus the ID's integer value padded to eight digits;
            // for example, an ID of 5 gives .../00000005.
            return storagePath + "/" + ((int)ID).ToString("D8");
        }

        /// <summary>
        /// ディスクキャッシュファイルの存在確認
        /// </summary>
        public bool ExistsLocalFile(MasterData.ID ID)
        {
            return FileUtility.Exists(GetFilePath(ID));
        }

        void OnDestroy()
        {
            if(thread != null)
            {
                // A worker still running when the component is destroyed is aborted, and thread is
                // cleared so IsLoading turns false.
                thread.Abort();
                CSDebug.LogWarning("Abort!!");
                thread = null;
            }
        }

        void ThreadProc_LoadToAllCacheFromFile(System.Object arg)
        {
            // 成功しているか
            bool isError = false;
            // Given a value up front because the catch block logs it.
            MasterData.ID ID = MasterData.ID.QUEST;
            try
            {
                // このとき初めて実際のデータが読み込まれる
                foreach (System.Object val in System.Enum.GetValues(typeof(MasterData.ID)))
                {
                    ID = (MasterData.ID)val;
                    string path = GetFilePath(ID);
                    //ディスクから展開
                    char[] json = FileUtility.ReadFromJsonFileWith3DES(path, true);
                    // A null result means the file is missing: it is logged and skipped, and does
                    // not count as an error.
                    if (json != null)
                    {
                        Cache.SetValueFromJson((MasterData.ID)val, json);
                        CSDebug.Log("[MasterDataManager] loaded file: " + path);
                    }
                    else
                    {
                        CSDebug.Log("[MasterDataManager] Not found file: " + path);
                        // can't get a id cache
                    }
                }
            }
            catch(System.Exception e)
            {
                // パニックなので今回はキャッシュクリアしてもらいげーむだめー
                CSDebug.LogError("[MasterDataManager] Exception at " + ID + "   " + e);
                // Any exception ends the loop, so IDs after the failing one stay unloaded for this
                // run.
                isError = true;
            }
            // Runs on the worker thread before thread is reset. IsLoading is therefore still true
            // inside the callback, and a new load started from it is refused.
            if(arg != null) ((System.Action<bool>)arg)(isError);
            thread = null;
        }

        void ThreadProc_LoadToCacheFromFile(System.Object arg)
        {
            object[] ary = (object[])arg;
            
            // 成功しているか
            bool isError = false;
            //ディスクから展開
            char[] json = FileUtility.ReadFromJsonFileWith3DES(storagePath + "/" + ((int)ary[0]).ToString("D8"), true);
            CSDebug.Log("membarID=" + ((MasterData.ID)ary[0]) + "\njson=" + new string(json));
            try
            {
                Cache.SetValueFromJson((MasterData.ID)ary[0], json);
            }
            catch(System.Exception e)
            {
                // パニックなので今回はキャッシュクリアしてもらいげーむだめー
                CSDebug.LogError("[MasterDataManager] Exception at " + ary[0] + "   " + e);
                isError = true;
            }
            if ((System.Action<bool>)ary[1] != null)
                ((System.Action<bool>)ary[1])(isError);
            
            thread = null;
        }

        /// <summary>
        /// デバッグ用
        /// デバイスに保存されたマスターデータをすべて削除する
        /// </summary>
        public void DebugDeleteAllMasterData()
        {
            foreach (MasterData.ID ID in System.Enum.GetValues(typeof(MasterData.ID)))
            {
                // Deletes each cache file that exists, then clears the version table. After that,
                // IsLatestEdition is false for every name and the next WriteToFile writes again.
                if (ExistsLocalFile(ID)) System.IO.File.Delete(GetFilePath(ID));
            }
            dataVersion.DebugRemoveAll();
        }
    }

    /// <summary>
    /// マスターデータ情報
    /// 複数マスターデータが稼働するときに、どのマスターデータを制御するかのKeyを管理
    /// </summary>
    public class MasterDataVersion : LocalSaveData
    {
        public MasterDataVersion(string url):base(url)
        {
            // Reads the saved table from the given file as soon as the object is created.
            Load();
        }
        
        public void Update(string key, string versionText)
        {
            // Each update is saved immediately, so the file on disk follows every write made by
            // WriteToFile.
            Set(key, versionText);
            Save();
        }

        public bool IsLatestEdition(string key, string versionText)
        {
            // A name never recorded counts as out of date, so its first download is always
            // written.
            if(Data.ContainsKey(key))
                return (string)Data[key] == versionText;
            return false;
        }

        public void DebugRemoveAll()
        {
            Data.Clear();
            Save();
        }
    }
}   // BRARIVEL.Net.Master
