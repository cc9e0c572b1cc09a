/*
 * Holds the parsed sections of one server reply, keyed by section name, and applies them to local
 * data and to the shared response caches. NetworkRequest checks IsError first, then applies either
 * single sections or the whole set. Applying the whole set disposes the instance, so apart from
 * Dispose it must be the last use.
 */
using System.Collections.Generic;
using BradeRel.Unity;

namespace BRARIVEL.Net
{
    /// <summary>
    /// サーバから受け取ったレスポンスデータを取り扱うクラス
    /// </summary>
    public class NetworkResponse
    {
        private Dictionary<string, ResponseBase> results;

        public NetworkResponse(Dictionary<string, ResponseBase> updateMember)
        {
            this.results = updateMember;
        }

        /// <summary>
        /// ローカルデータにサーバのデータを反映させる
        /// </summary>
        /// <param name="isCache">キャッシュを保持するか</param>
        public void ApplyToLocal(bool isCache)
        {
            // Sections are applied in dictionary enumeration order. When isCache is set, each is
            // copied into both RecentResponseCache and ResponseCache before its own ApplyToLocal
            // runs.
            foreach(KeyValuePair<string, ResponseBase> res in results)
            {
                if (isCache)
                {
                    NetworkManager.RecentResponseCache.Apply(res.Key, res.Value);
                    NetworkManager.ResponseCache.Apply(res.Key, res.Value);
                }
                res.Value.ApplyToLocal();
            }
            // Clears and drops the dictionary, so any later call other than Dispose finds no
            // results.
            Dispose();
        }

        /// <summary>
        /// ローカルデータにサーバのデータを反映させる
        /// </summary>
        /// <param name="dataName">適用するデータ名</param>
        /// <param name="isCache">キャッシュを保持するか</param>
        public void ApplyToLocal(string dataName, bool isCache)
        {
            foreach(KeyValuePair<string, ResponseBase> res in results)
            {
                // Matches by exact key; a name that is absent does nothing.
                if (res.Key == dataName)
                {
                    if (isCache)
                    {
                        NetworkManager.RecentResponseCache.Apply(dataName, res.Value);
                        NetworkManager.ResponseCache.Apply(dataName, res.Value);
                    }
                    res.Value.ApplyToLocal();
                    // Removing the entry keeps a later whole-set ApplyToLocal from applying it
                    // again. Returning right after stops the loop from enumerating a changed
                    // dictionary, which would throw.
                    results.Remove(dataName);
                    return;
                }
            }
        }

        /// <summary>
        /// サーバから受け取ったデータがエラーか知らせる
        /// </summary>
        /// <param name="isIgnoreSession">セッションのエラーを無視するか</param>
        public bool IsError(bool isIgnoreSession)
        {
            foreach (KeyValuePair<string, ResponseBase> res in results)
            {
                // Any null section counts as an error straight away.
                if (res.Value == null)
                {
                    // Jsonに含まれるデータが正しく定義されていない！
                    CSDebug.LogError("[NetworkResponse]  Error!!  JSONに含まれるデータ" + res.Key + "に対応するクラスが存在しません！");
                    return true;
                }
                if (res.Value.IsError())
                {
                    CSDebug.LogWarning("[NetworkResponse]  Error!!  IsError = true  at " + res.Key);
                    //isIgnoreSessionが有効な場合には、SESSIONのみエラーで返ってきてもエラーとはみなさない。
                    if (res.Key=="SESSION" && isIgnoreSession)
                    {
                        // Only a failing SESSION section is forgiven, and only when the request
                        // ignores sessions. A failing SESSION with a passing USER gives false,
                        // while a failing USER gives true.
                        continue;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// データの取得に失敗した際の処理
        /// </summary>
        public void OnDataError()
        {
            foreach (KeyValuePair<string, ResponseBase> res in results)
            {
                // OnError is called on every non-null section, whether or not that section
                // reported an error.
                if (res.Value != null)
                {
                    res.Value.OnError();
                }
            }
        }

        /// <summary>
        /// 指定したデータがサーバデータが含まれているか知らせる
        /// </summary>
        /// <param name="dataName">データ名</param>
        public bool ContainsData(string dataName)
        {
            return results.ContainsKey(dataName);
        }

        /// <summary>
        /// インスタンスにサーバから受け取り済みのデータを貯めている場合、特定のデータを削除する
        /// </summary>
        /// <param name="dataName">サーバから受け取ったデータのキー</param>
        public void RemoveFromResult(string dataName)
        {
            results.Remove(dataName);
        }

        /// <summary>
        /// サーバから受け取ったデータ群から特定のデータを取得する
        /// </summary>
        /// <param name="name">データ名</param>
        /// <returns>データ名に該当するサーバからのレスポンスデータ</returns>
        public ResponseBase GetData(string name)
        {
            if (ContainsData(name))
            {
                // Returns null when the section is absent.
                return results[name];
            }
            return null;
        }

        public void Dispose()
        {
            // A second call finds results null and does nothing more.
            if (results != null)
            {
                results.Clear();
            }
            results = null;
        }
    }
}
