/*
 * Downloads asset bundles listed in a remote JSON file list, stores each one on disk under the MD5
 * of its path, and loads their main assets into memory on request. Init must run first, then
 * FileListDownload fills m_fileList, which every request and every cache size calculation reads.
 * LoadRequest calls queue LoadData entries sorted High before Low. LateUpdate starts up to three
 * LoadExec downloads at a time, and LoadExec records each finished file's hash in the local asset
 * list, which is saved at most every five seconds. GetAsset and GetAssetSync wait for or require a
 * completed download, open the bundle, and keep the main asset in one of two size-limited LRU
 * caches.
 */
#define _CS_ENABLE_CONSOLE_LOG_
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BradeRel.Unity;

public class AssetBundleManager : MonoBehaviour
{
	public enum Priority
    {
		Low = 0,
        High,
    }
    public enum State
    {
        Waiting = 0,
        Loading,
        Complete,
        Error,
    }
    public enum ErrorCode { None = 0, DownloadFile, CacheFile, }
    #region アセットキャッシュ
    [SerializeField] public bool IsLoadLocalAssetBundle = false;
    /// <summary>
    /// LRU cache of loaded assets whose size is measured by the bundle FileSize from the parent's
    /// file list, not by memory use, so every key added or removed must be present in
    /// m_fileList.datas.
    /// </summary>
    private sealed class AssetBundleLRUCache : CSLRUCache<string, UnityEngine.Object>
    {
        /// <summary>
        /// Eviction margin: once the total exceeds sizeCapacity, entries are removed until it is at
        /// most sizeCapacity minus this 3,072,000.
        /// </summary>
        private const int reduceSize = 1024 * 1000 * 3;

        private readonly int sizeCapacity;
        private int count;
        private int cacheSize;

		private AssetBundleManager parent;

        public AssetBundleLRUCache(int sizeCapacity, AssetBundleManager parent)
        {
            this.cacheSize = 0;
			this.parent = parent;
            this.sizeCapacity = sizeCapacity;
        }

        public void Dispose()
        {
            Clear();
        }

        public UnityEngine.Object this[string key]
        {
            get
            {
                return Get(key);
            }
            set
            {
                Add(key, value);
            }
        }

        public void Clear()
        {
            // Unlike RemoveItems, Clear destroys every cached object before dropping the entries
            // and zeroing the counters.
            foreach (var item in lruList)
            {
                DisposeItem(item);
            }
            lruList.Clear();
            cacheMap.Clear();
            cacheSize = 0;
            count = 0;
            GC.Collect();
        }

        public new UnityEngine.Object Get(System.String key)
        {
            CacheItem<string, UnityEngine.Object> item;

            // A hit is moved to the back of lruList by removing and re-enqueuing it, so
            // RemoveItems, which dequeues from the front, evicts it last. A miss returns null,
            // which callers treat as not loaded.
            if (cacheMap.TryGetValue(key, out item))
            {
                lruList.Remove(item);
                ListHelper.Enqueue(lruList, item);
                return item.Value;
            }
            else
            {
                return null;
            }
        }

        public new void Add(string key, UnityEngine.Object val)
        {
            // Replacing an existing key destroys the old object first and subtracts its size, so a
            // key is never counted twice.
            Remove(key, true);
            CacheItem<string, UnityEngine.Object> item = new CacheItem<string, UnityEngine.Object>(key, val);
            count++;
            cacheSize += parent.m_fileList.datas[item.Key].FileSize;
            ListHelper.Enqueue(lruList, item);
            //辞書に登録
            cacheMap.Add(key, item);

            // Example with the 12,288,000 capacity: a total of 12,000,000 plus a 500,000 file
            // gives 12,500,000, which triggers eviction down to at most 9,216,000.
            if (cacheSize > sizeCapacity)
            {
                RemoveItems();
            }

        }

        /// <summary>
        /// Evicted entries are dropped from the list and the map without GameObject.Destroy.
        /// Resources.UnloadUnusedAssets then releases assets that nothing references any more.
        /// </summary>
        private void RemoveItems()
        {
            //古いアイテムから順に消す
            do
            {
                // Being a do-while, at least one entry is removed per call, and the entry just
                // added sits at the back, so it goes last.
                CacheItem<string, UnityEngine.Object> lastItem = ListHelper.Dequeue(lruList);
                count--;
                cacheSize -= parent.m_fileList.datas[lastItem.Key].FileSize;
                cacheMap.Remove(lastItem.Key);
            }
            while (cacheSize > sizeCapacity - reduceSize);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// With bDestroy false the entry is dropped but the object stays alive for whoever still
        /// holds it. Unknown keys are ignored.
        /// </summary>
        public void Remove(string key, bool bDestroy = true)
        {
            //キャッシュになかったら処理しない
            if (cacheMap.ContainsKey(key) == false)
            {
                return;
            }
            //LRUリストから削除
            if (bDestroy)
            {
                DisposeItem(cacheMap[key]);
            }
            count--;
            cacheSize -= parent.m_fileList.datas[key].FileSize;
            lruList.Remove(cacheMap[key]);
            //辞書から削除
            cacheMap.Remove(key);
        }

        private void DisposeItem(CacheItem<string, UnityEngine.Object> item)
        {
            GameObject.Destroy(item.Value);
        }
    };
    #endregion
    #region クラス宣言
    /// <summary>
    /// One queued download. path is the key in the file list, hash is the MD5 of the path and names
    /// both the local file and the remote file, and progress runs from 0 to 1 and feeds
    /// GetDownloadSize.
    /// </summary>
    private class LoadData
    {
        public string path;
        public Priority priority;
        public string hash;
        public State state;
        public int fileSize;
        public float progress;
        public LoadData(string _path, Priority _priority = Priority.High, int FileSize = 0)
        {
            path = _path;
            priority = _priority;
            hash = MD5.ComputeHash(path);
            state = State.Waiting;
            fileSize = FileSize;
            progress = 0f;
        }
    };
    #endregion

    #region メンバ変数
    /// <summary>
    /// Byte budgets for the two caches, 12,288,000 each. The general cache passes its value through
    /// MemoryUtil.GetAvailableMemorySize first.
    /// </summary>
    private const int LRUCacheSize = 1024 * 1000 * 12;
    private const int LRUMajinCacheSize = 1024 * 1000 * 12;
    #endregion
    #region スタティック変数
    public static AssetBundleManager SharedInstance = null;
	public static bool IsUpdateAssetFileList = false;
    #endregion
    #region メンバ参照変数
    /// <summary>
    /// Null until FileListDownload succeeds. LoadRequestEX, GetAssetEX, GetAssetSyncEX, FileExists
    /// and the cache size bookkeeping all dereference it.
    /// </summary>
    private AssetFileList m_fileList = null;
    private List<LoadData> m_loadList = null;
    /// <summary>
    /// Number of running LoadExec coroutines. LateUpdate caps it at 3, and LoadExec decrements it
    /// when its download ends.
    /// </summary>
    private int m_loadingCount = 0;            //現在ロードしてる数
    private AssetBundleLRUCache m_cache = null;           //キャシュ
    private AssetBundleLRUCache m_majinCache = null;           //キャシュ
    /// <summary>
    /// True while GetAssetEX has a bundle open, so only one asynchronous bundle load runs at a
    /// time.
    /// </summary>
    private bool m_bLoading = false;
    private int m_pauseCount = 0;
    private bool m_bDownloadError = false;      //ダウンロードエラーフラグ
    private ErrorCode m_errorCode = ErrorCode.None;            //エラーコード
    /// <summary>
    /// m_bHashList marks the local asset list as changed. m_delayHashList is the number of seconds
    /// left before the next save is allowed.
    /// </summary>
    private bool m_bHashList = false;
    private float m_delayHashList = 0f;
    #endregion
    #region プロパティ
    /// <summary>
    /// Remote folder for the current platform; file names are appended to it.
    /// </summary>
    public string AssetBundleURL { get { return BRARIVEL.Net.BRARIVELNetwork.AssetURL + ClientDefine.PlatformDirectoryName + "/"; } }
    /// <summary>
    /// Pausing is counted: each true adds one and each false removes one, so setting it true twice
    /// and false once still leaves it paused.
    /// </summary>
    public bool IsPause
    {
        get
        {
            return m_pauseCount > 0;
        }
        set
        {
            if (value)
            {
                m_pauseCount++;
            }
            else
            {
                m_pauseCount--;
            }
        }
    }
    /// <summary>
    /// True while any High priority entry is not Complete. Low entries are ignored, and an entry in
    /// Error also counts as not complete.
    /// </summary>
    public static bool IsLoading
    {
        get
        {
            if (SharedInstance == null)
            {
                return false;
            }
            foreach (var data in SharedInstance.m_loadList)
            {
                if (data.priority != Priority.High)
                    continue;
                if (data.state != State.Complete)
                {
                    return true;
                }
            }
            return false;
        }
    }
    public static bool IsDownloadError
    {
        get
        {
            if (SharedInstance == null)
            {
                return false;
            }
            return SharedInstance.m_bDownloadError;
        }
    }
    public static bool IsError
    {
        get
        {
            if (SharedInstance == null)
            {
                return false;
            }
            return SharedInstance.m_errorCode != ErrorCode.None;
        }
    }
    public static ErrorCode Error
    {
        get
        {
            if (SharedInstance == null)
            {
                return ErrorCode.None;
            }
            return SharedInstance.m_errorCode;
        }
    }
    /// <summary>
    /// Same as IsLoading, but over every entry regardless of priority.
    /// </summary>
    public static bool IsLoadingAll
    {
        get
        {
            if (SharedInstance == null)
            {
                return false;
            }
            foreach (var data in SharedInstance.m_loadList)
            {
                if (data.state != State.Complete)
                {
                    return true;
                }
            }
            return false;
        }
    }
    #endregion
    #region メンバ関数
    /// <summary>
    /// Resets the manager for a fresh load: it creates or clears both caches, drops the file list
    /// and the load queue, and clears the error state. FileListDownload has to run afterwards,
    /// before any request is made.
    /// </summary>
    public void Init()
    {
        if (!Directory.Exists(ClientDefine.AssetBundleDirectory))
        {
            Directory.CreateDirectory(ClientDefine.AssetBundleDirectory);
        }
        if (m_cache == null)
        {
            m_cache = new AssetBundleLRUCache(MemoryUtil.GetAvailableMemorySize(LRUCacheSize), this);
        }
        else
        {
            m_cache.Clear();
        }
        if (m_majinCache == null)
        {
            m_majinCache = new AssetBundleLRUCache(LRUMajinCacheSize, this);
        }
        else
        {
            m_majinCache.Clear();
        }
        m_fileList = null;
        m_loadList = new List<LoadData>();
        m_pauseCount = 0;
        m_bDownloadError = false;
        m_errorCode = ErrorCode.None;
    }
    /// <summary>
    /// The first instance becomes SharedInstance and survives scene changes; any later instance
    /// destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if (SharedInstance != null)
        {
            Destroy(gameObject);
            return;
        }
        SharedInstance = this;
        DontDestroyOnLoad(gameObject);
    }
    //ロードリクエスト（指定したパス以下をロードｒ
    public static void LoadRequest(string path, Priority priority = Priority.Low)
    {
        SharedInstance.LoadRequestEX(path, priority);
    }
    //ロードリクエスト（複数指定
    public static void LoadRequests(string[] paths, Priority priority = Priority.Low)
    {
        for (int i = 0; i < paths.Length; i++)
        {
            SharedInstance.LoadRequestEX(paths[i], priority);
        }
    }
    //ロードリクエスト（全アセット
    public static void LoadRequestAll()
    {
        SharedInstance.LoadRequestEX(null, Priority.High);
    }
    //ロードスタート
    public void LoadRequestEX(string path, Priority priority)
    {
        // Queues every file-list entry whose path starts with path, or all entries when path is
        // null. For example, "UI/" matches "UI/Title" but not "Data/UI/x". Paths already queued
        // are skipped, so a later request never changes their priority. The queue is then sorted
        // High before Low. List.Sort is not stable, so the order among equal priorities is not
        // kept.
        foreach (var key in m_fileList.datas.Keys)
        {
            string assetpath = key;
            if(path != null && assetpath.IndexOf(path) != 0)
                continue;

			LoadData loaddata = m_loadList.Find(f => f.path == assetpath);
			if (loaddata != null)
				continue;

            loaddata = new LoadData(assetpath, priority, m_fileList.datas[assetpath].FileSize);
            m_loadList.Add(loaddata);

            //既にダウンロード済み（ファイルが存在し、ハッシュが一致した場合
            if (File.Exists(ClientDefine.AssetBundleDirectory + loaddata.hash) && BRARIVELApp.LocalAssetListData.GetString(loaddata.path) == m_fileList.datas[loaddata.path].Hash)
            {
                // A local file under the path's MD5 whose recorded hash matches the file list
                // needs no download. Anything else stays Waiting for LateUpdate.
                loaddata.state = State.Complete;
                loaddata.progress = 1f;
            }
        }
        //ソート
        m_loadList.Sort((a, b) => ((int)b.priority - (int)a.priority));
    }
    //キャッシュのみ。使用時に自動で消される。
    public static void GetAsset(string path, Action<UnityEngine.Object, bool> didLoad, bool isCache = true)
    {
        // The isCache argument is overwritten, so GetAsset always caches. GetAssets below forces
        // it to false and never caches.
        isCache = true;

        //インスタンスがなければ処理しない
        if (!SharedInstance)
        {
            // With no instance, the callback gets (null, true). The bool is true for failure and
            // false for success throughout this class.
            didLoad(null, true);
            return;
        }
        SharedInstance.StartCoroutine(SharedInstance.GetAssetEX(path, didLoad, isCache));
    }
    public static void GetAssets(string[] paths, Action<UnityEngine.Object, bool> didLoad, bool isCache = true)
    {
        isCache = false;
        //インスタンスがなければ処理しない
        if (!SharedInstance)
        {
            didLoad(null, true);
            return;
        }
        // One coroutine is started per path, all sharing didLoad, so results arrive in completion
        // order rather than array order.
        for (int i = 0; i < paths.Length; i++)
        {
            SharedInstance.StartCoroutine(SharedInstance.GetAssetEX(paths[i], didLoad, isCache));
        }
    }
    /// <summary>
    /// Waits until the path's download is Complete, then either reuses a cached asset or opens the
    /// bundle file itself. A path missing from the file list, a null request or a bundle that fails
    /// to open reports (null, true).
    /// </summary>
    private IEnumerator GetAssetEX(string path, Action<UnityEngine.Object, bool> didLoad, bool isCache = true)
    {
        //キャッシュ未準備で処理しない
        if (m_cache == null)
            yield break;

        //ファイルリストに存在しなければ処理しない
        if (m_fileList.datas.ContainsKey(path) == false)
        {
            if (didLoad != null)
            {
                didLoad(null, true);
            }
            yield break;
        }
        //ロードリストからデータ取得
        LoadData data = m_loadList.Find(i => i.path == path);
        // A path never requested before is queued here at High priority, so LateUpdate downloads
        // it.
        if (data == null)
        {
            //なければ作る
            //指定されたパスがファイルリストに存在しなければ処理しない
            if (m_fileList.datas.ContainsKey(path))
            {
                data = new LoadData(path, Priority.High, m_fileList.datas[path].FileSize);
                m_loadList.Add(data);
                m_loadList.Sort((a, b) => ((int)b.priority - (int)a.priority));

                //既にダウンロード済み（ファイルが存在し、ハッシュが一致した場合
                if (File.Exists(ClientDefine.AssetBundleDirectory + data.hash) && BRARIVELApp.LocalAssetListData.GetString(data.path) == m_fileList.datas[data.path].Hash)
                {
                    data.state = State.Complete;
                    data.progress = 1f;
                }
            }
            else
            {
                BradeRel.Unity.CSDebug.Log("***AssetBundleLoadError:" + path);
                if (didLoad != null)
                {
                    didLoad(null, true);
                }
                yield break;
            }
        }
        //ダウンロード完了するまで待つ
        while (data.state != State.Complete)
        {
            // Polls once per frame until LateUpdate's LoadExec marks the download Complete.
            yield return null;
        }
        //読み込みが完了するまで待つ
        while (true)
        {
            //完了しているかキャッシュを確認
            UnityEngine.Object asset = GetCache(path).Get(path);
            // Another coroutine may have loaded and cached the same path while this one waited, so
            // the cache is checked each frame. When no bundle load is running and nothing was
            // cached, this coroutine takes its turn.
            if (asset != null)
            {
                if (didLoad != null)
                {
                    didLoad(asset, false);
                }
                yield break;
            }
            //ロードしていなければ抜ける
            if (m_bLoading == false)
            {
                break;
            }
            yield return null;
        }
        //ロードしてるフラグを立てる
        m_bLoading = true;
        //アセットバンドルにて取得
        AssetBundleCreateRequest req = AssetBundle.LoadFromFileAsync(ClientDefine.AssetBundleDirectory + MD5.ComputeHash(path));
        //失敗したら処理しない
        if (req == null)
        {
            // m_bLoading must be cleared on every exit path, or all other GetAssetEX coroutines
            // would wait forever.
            if (didLoad != null)
            {
                didLoad(null, true);
            }
            m_bLoading = false;
            yield break;
        }
        while (!req.isDone)
        {
            yield return null;
        }
        if (req.assetBundle == null)
        {
            if (didLoad != null)
            {
                didLoad(null, true);
            }
            m_bLoading = false;
            yield break;
        }
        //ロード時にメインアセットを取得
        UnityEngine.Object asset2 = req.assetBundle.mainAsset;
        //呼び出し元に返す
        if (didLoad != null)
        {
            // The caller gets the asset before it is cached. With isCache false, nothing keeps it
            // for the next request.
            didLoad(asset2, false);
        }
        //キャッシュ
        if (isCache)
        {
            // Unload(false) below frees the bundle but keeps the loaded objects, so the cached
            // main asset stays valid.
            GetCache(path).Add(path, asset2);
        }
        //アンロード
        req.assetBundle.Unload(false);
        //ロードしてるフラグをおろす
        m_bLoading = false;
    }
    public static void GetAssetSync(string path, Action<UnityEngine.Object, bool> didLoad, bool isCache = true)
    {
        isCache = true;

        //インスタンスがなければ処理しない
        if (!SharedInstance)
        {
            if (didLoad != null)
            {
                didLoad(null, true);
            }
            return;
        }
        SharedInstance.GetAssetSyncEX(path, didLoad, isCache);
    }
    /// <summary>
    /// Blocking variant: it never waits or downloads, and it reports (null, true) unless the entry
    /// is already Complete and its bundle opens. The cache is checked first, so a cached asset is
    /// returned even without a load-list entry.
    /// </summary>
    public void GetAssetSyncEX(string path, Action<UnityEngine.Object, bool> didLoad, bool isCache = true)
    {
        //キャッシュ未準備で処理しない
        if (m_cache == null)
            return;

        //ファイルリストに存在しなければ処理しない
        if (m_fileList.datas.ContainsKey(path) == false)
        {
            if (didLoad != null)
            {
                didLoad(null, true);
            }
            return;
        }
        //完了しているかキャッシュを確認
        UnityEngine.Object asset = GetCache(path).Get(path);
        if (asset != null)
        {
            if (didLoad != null)
            {
                didLoad(asset, false);
            }
            return;
        }
        //ロードリストからデータ取得
        LoadData data = m_loadList.Find(i => i.path == path);
        //なければ処理しない
        if (data == null || data.state != State.Complete)
        {
            if (didLoad != null)
            {
                didLoad(null, true);
            }
            return;
        }
        //アセットバンドルにて取得
        AssetBundle req = AssetBundle.LoadFromFile(ClientDefine.AssetBundleDirectory + MD5.ComputeHash(path));
        // LoadFromFile blocks the frame until the bundle is open.
        if (req == null)
        {
            if (didLoad != null)
            {
                didLoad(null, true);
            }
            return;
        }
        //ロード時にメインアセットを取得
        UnityEngine.Object asset2 = req.mainAsset;
        //呼び出し元に返す
        if (didLoad != null)
        {
            didLoad(asset2, false);
        }
        //キャッシュ
        if (isCache)
        {
            GetCache(path).Add(path, asset2);
        }
        //アンロード
        req.Unload(false);
    }
    /// <summary>
    /// Bytes still to download across the queue: each entry adds fileSize × (1 − progress). For
    /// example, 1000 bytes at 0.25 plus 500 bytes at 1.0 give 750. The sum is truncated to int.
    /// </summary>
    public int GetDownloadSize()
    {
        float downloadFileSize = 0f;
        for (int i = 0; i < m_loadList.Count; i++)
        {
            downloadFileSize += m_loadList[i].fileSize * (1f - m_loadList[i].progress);
        }
        return (int)downloadFileSize;
    }
    #endregion
    #region スタティック関数
    /// <summary>
    /// True when the path is in the downloaded file list, whether or not the file is on disk.
    /// </summary>
    public static bool FileExists(string file)
    {
        AssetBundleManager manager = AssetBundleManager.SharedInstance;
        if (manager == null)
            return false;

        return manager.m_fileList.datas.ContainsKey(file);
    }

    #endregion
    #region スタートとかアップデートとか

    /// <summary>
    /// Each frame, unless paused, this raises the error popup, starts waiting downloads and
    /// possibly saves the hash list.
    /// </summary>
    void LateUpdate()
    {
        if (IsPause)
            return;

        //エラー発生時
        if (Error == ErrorCode.DownloadFile)
        {
            // Pausing here makes later frames return early, so the popup is created once. Its
            // button changes to the "reboot" scene.
            IsPause = true;
            PopupManager.Create<PopupOK>("PopupOKSystemError").Init(Localization.Get("SYS_ERR_ASSETS_DOWNLOAD"), () => { Scenes.Change("reboot"); },true);
        }
        else if (Error == ErrorCode.CacheFile)
        {
            IsPause = true;
            PopupManager.Create<PopupOK>("PopupOKSystemError").Init(Localization.Get("SYS_ERR_ASSETS_CACHE"), () => { Scenes.Change("reboot"); }, true);
        }


        if (m_fileList == null)
            return;

        if (m_fileList == null)
            return;
        //ロードリストにそって3つまでロードする
        for (int i = 0; i < m_loadList.Count; i++)
        {
            //3つロードしてたら抜ける
            if (m_loadingCount >= 3)
            {
                break;
            }
            //ロード前以外は処理しない
            if (m_loadList[i].state != State.Waiting)
            {
                continue;
            }
            //ダウンロード中にして、コルーチンを発動
            m_loadList[i].state = State.Loading;
            StartCoroutine(LoadExec(m_loadList[i]));
            m_loadingCount++;
        }
        UpdateHashList();
    }
    /// <summary>
    /// Saves the local asset list at most once every 5 seconds. After a save, the delay counts down
    /// by frame time, and any new changes stay flagged until it expires.
    /// </summary>
    private void UpdateHashList()
    {
        if (m_delayHashList > 0f)
        {
            m_delayHashList -= Time.deltaTime;
            return;
        }
        if (!m_bHashList)
        {
            return;
        }
        BRARIVELApp.LocalAssetListData.Save();
        m_bHashList = false;
        m_delayHashList = 5f;
    }
    //ダウンロードコルーチン
    private IEnumerator LoadExec(LoadData data)
    {
        //ロード中フラグ
        bool bLoading = true;
        //リモートアセットリストを取得
        StartCoroutine(DownloadFile(AssetBundleURL + MD5.ComputeHash(data.path) + "?a=" + BradeRel.Unity.CSSystem.GetUnixTimeNow().ToString(),
                       (www) =>
        {
            // The callback runs on the frame the transfer ends. Clearing bLoading lets the wait
            // loop below free the download slot.
            bLoading = false;

            // A failed download sets a DownloadFile error, which LateUpdate turns into the reboot
            // popup. The entry stays in Error, and LateUpdate never restarts it because it only
            // starts Waiting entries.
            if (www == null || www.error != null)
            {
                m_bDownloadError = true;
                m_errorCode = ErrorCode.DownloadFile;
                data.state = State.Error;
                data.progress = 0f;
            }
            else
            {
                data.state = State.Complete;
                data.progress = 1f;
                //ファイル書き込み
                try
                {
                    // Stored under the MD5 of the path, the name that LoadRequestEX and GetAssetEX
                    // look for.
                    File.WriteAllBytes(ClientDefine.AssetBundleDirectory + MD5.ComputeHash(data.path), www.bytes);
                }
                catch (Exception e)
                {
                    BradeRel.Unity.CSDebug.Log("*** AssetBundleCacheError:" + e.ToString());
                    m_bDownloadError = true;
                    m_errorCode = ErrorCode.CacheFile;
                    // On a failed write the hash is not recorded, so a later LoadRequestEX will
                    // not treat the file as downloaded.
                    return;
                }
                //アセットリストにデータ追加
                BRARIVELApp.LocalAssetListData.Set(data.path, m_fileList.datas[data.path].Hash);
                //アセットリスト保存（毎回、ファイルに書き込みしないよう、ここですぐには実行しない
                m_bHashList = true;
            }
        }, (progress) =>
        {
            //ダウンロード進行度を設定
            data.progress = progress;
        }));
        //完了まで待つ
        while (bLoading)
        {
            yield return null;
        }
        m_loadingCount--;
        yield break;
    }
    /// <summary>
    /// Fetches the file list; the callback gets true on failure and false on success. The "?a="
    /// query carries the current Unix time, so every request URL differs. IsUpdateAssetFileList
    /// becomes true only when a previous list existed and the hash of the new bytes differs, so the
    /// first download never sets it.
    /// </summary>
    public void FileListDownload(Action<bool> didLoad)
    {
		AssetBundleManager.IsUpdateAssetFileList = false;
        StartCoroutine(DownloadFile(AssetBundleURL + "filelist?a=" + BradeRel.Unity.CSSystem.GetUnixTimeNow().ToString(), (www) =>
        {
            if (www == null || www.error != null)
            {
                //リモートアセットリストダウンロードエラー
                didLoad(true);
                return;
            }
            var temp = new AssetFileList(www.bytes);
			if (m_fileList != null && m_fileList.Hash != temp.Hash) 
			{
				AssetBundleManager.IsUpdateAssetFileList = true;
			}
            m_fileList = temp;
            didLoad(false);
        }));
    }
    /// <summary>
    /// Polls the WWW each frame, reporting progress, until it finishes or reports an error. The
    /// callback always receives the WWW, which is disposed right after the callback returns, so the
    /// callback must read the bytes before then.
    /// </summary>
    private IEnumerator DownloadFile(string url, Action<WWW> didLoad, Action<float> didProgress = null)
    {
        WWW www = new WWW(url);
        //ダウンロードが終わるまで待つ
        while (www.isDone == false && www.error == null)
        {
            if (didProgress != null)
            {
                didProgress(www.progress);
            }

            yield return null;
        }
        if (didLoad != null)
        {
            didLoad(www);
        }
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }
    #endregion
    /// <summary>
    /// Paths beginning with "Majin" use the second cache with its own budget; all other paths use
    /// the general cache.
    /// </summary>
    private AssetBundleLRUCache GetCache(string path)
    {
        if (path.StartsWith("Majin"))
        {
            return m_majinCache;
        }
        return m_cache;
    }
}
#region アセットファイルリストクラス
/// <summary>
/// Parsed file list: a JSON object mapping each asset path to its FileSize and Hash, plus a hash of
/// the whole downloaded file that is used to detect a changed list.
/// </summary>
public class AssetFileList
{
    private string m_hash;
    public Dictionary<string, Data> datas { get; private set; }
    public AssetFileList()
    {
        datas = new Dictionary<string, Data>();
    }
    public AssetFileList(byte[] bytes)
    {
        datas = new Dictionary<string, Data>();
        Load(bytes);
        // Computed over the raw bytes after parsing. FileListDownload compares it with the
        // previous list's value.
        m_hash = MD5.ComputeHash(bytes);
    }
    public string Hash { get { return m_hash; } }
    /// <summary>
    /// Returns false for null bytes or for JSON that is not an object. Entries are written by key,
    /// so a repeated path keeps its last value, and entries from an earlier Load remain.
    /// </summary>
    public bool Load(byte[] bytes)
    {
        if (bytes == null)
        {
            return false;
        }
        //ファイル読み込み
        string json = System.Text.Encoding.UTF8.GetString(bytes);
        var jsondata = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
        if (jsondata == null)
        {
            return false;
        }
        foreach (var item in jsondata)
        {
            datas[item.Key] = new Data(item.Value as Dictionary<string, object>);
        }
        return true;
    }
    //ファイルサイズを取得
    public int GetFileSize(string key)
    {
        // Unknown paths give 0 rather than throwing.
        if (!datas.ContainsKey(key))
        {
            return 0;
        }
        return datas[key].FileSize;
    }
    //全ファイルサイズを取得
    public int GetAllFileSize()
    {
        int size = 0;
        foreach (var data in datas)
        {
            size += data.Value.FileSize;
        }
        return size;
    }
    //ハッシュを取得
    public string GetHash(string key)
    {
        if (!datas.ContainsKey(key))
        {
            // Unknown paths give an empty string.
            return string.Empty;
        }
        return datas[key].Hash;
    }
    /// <summary>
    /// アセットファイルリストに格納するデータのクラス
    /// </summary>
    public class Data
    {
        public int FileSize { get; private set; }
        public string Hash { get; private set; }
        public Data(int fileSize, string hash)
        {
            FileSize = fileSize;
            Hash = hash;
        }
        /// <summary>
        /// Missing keys leave FileSize at 0 and Hash null. FileSize is read through ToString and
        /// int.Parse, so a non-integer value throws.
        /// </summary>
        public Data(Dictionary<string, object> jsonObj)
        {
            if (jsonObj.ContainsKey("FileSize"))
            {
                FileSize = int.Parse(jsonObj["FileSize"].ToString());
            }
            if (jsonObj.ContainsKey("Hash"))
            {
                Hash = jsonObj["Hash"].ToString();
            }
        }
        /// <summary>
        /// Produces the same two keys that the JSON constructor reads.
        /// </summary>
        public Dictionary<string, object> ToJsonObj()
        {
            var jsonObj = new Dictionary<string, object>();
            jsonObj["FileSize"] = FileSize;
            jsonObj["Hash"] = Hash;
            return jsonObj;
        }
    }
}
#endregion
