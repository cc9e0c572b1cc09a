/*
 * Sends one queued API request to the server as form fields and waits for the reply with a
 * timeout. An empty or unfinished reply gets one retry. The body is parsed on a background
 * NetworkResponseParser and the result is applied to local data. Send is a coroutine started by
 * NetworkManager, and each pass of its loop rebuilds the form, so a retry carries the session data
 * current at that moment. Every outcome ends by disposing the response, calling api.OnFinish with
 * the error state and handing the request to the closing callback. The exception is a destroyed
 * component: then the coroutine stops early and makes neither call.
 */
using UnityEngine;
using System;
using System.Collections;
using BradeRel.Unity;

namespace BRARIVEL.Net
{
    /// <summary>
    /// NetworkManager adds one instance per request and destroys it when that request closes.
    /// </summary>
    public class NetworkRequest : MonoBehaviour
    {
        /// <summary>
        /// サーバ通信がタイムアウトするまでの時間[秒]
        /// </summary>
        public const float TimeOutSeconds = 60f;

        /// <summary>
        /// サーバーとの通信
        /// </summary>
        /// <param name="api">実行するAPI情報</param>
        /// <param name="onClosingDelegate">APIの終了処理</param>
        public IEnumerator Send(ReqBase api, Action<ReqBase> onClosingDelegate)
        {
            NetworkResponse response = null;
            bool isError = true;
            // One retry. The first empty or unfinished reply takes the count from 1 to 0 and
            // loops; the second finds 0 and gives up with a popup.
            int retryCount = 1; //リトライできる回数

            while (true)
            {
                //送信パラメータ、JSON化
                WWWForm form = new WWWForm();
                // The options JSON is fixed text, the same for every request.
                string optJSON = "{\"common\":{\"gz\":0}}";
                string sesJSON = NetworkManager.SharedInstance.GetSessionJson();
                string reqJSON = api.GetRequestJson();
                // The check value is computed over the exact request JSON that is sent in
                // json_req.
                string chkJSON = NetworkManager.SharedInstance.CreateHashForRequest(reqJSON);
                string dbgJSON = api.GetDebugJson();
                form.AddField("json_ses", sesJSON);
                form.AddField("json_req", reqJSON);
                form.AddField("json_opt", optJSON);
                form.AddField("json_chk", chkJSON);
                // json_dbg is added only when the request supplies debug JSON.
                if (!String.IsNullOrEmpty(dbgJSON))
                {
                    form.AddField("json_dbg", dbgJSON);
                }

                //デバッグ情報
                string dbgLog = "[NetworkRequest]  Start connection.     URL: " + NetworkManager.CurrentServerURL + "/" + api.ApiName();
                dbgLog += "\nRequest:\n" + reqJSON;
                dbgLog += "\nCheck:\n" + chkJSON;
                dbgLog += "\nOption:\n" + optJSON;
                dbgLog += "\nDebug:\n" + dbgJSON;
                CSDebug.Log(dbgLog);

                //サーバーに接続
                using (WWW w = new WWW(NetworkManager.CurrentServerURL + "/" + api.ApiName(), form))
                {
                    //通信がタイムアウトする秒数
                    float timeout = TimeOutSeconds;
                    // The timeout counts down by Time.deltaTime, so it follows scaled frame time.
                    // After 60 seconds without completion, w is left unfinished, and the branch
                    // below treats that like an empty reply.
                    while (!w.isDone)
                    {
                        timeout -= Time.deltaTime;
                        if (timeout <= 0f)
                        {
                            break;
                        }
                        yield return null;
                    }

                    // Unity's == reports a destroyed component as null. NetworkManager.Reset
                    // destroys this component while the coroutine keeps running on NetworkManager,
                    // so this check is what stops it.
                    if (this == null)
                    {
                        w.Dispose();
                        yield break;
                    }

                    // In debug mode with dummy responses, both error branches are skipped and
                    // whatever bytes arrived are parsed.
                    bool isDummyResponse = NetworkManager.SharedInstance.IsDebugMode &&
                                           NetworkManager.SharedInstance.UseDummyResponse;
                    // A transport error is not retried here. The popup offers RETRY, which keeps
                    // the request queued in NetworkManager, or TITLE.
                    if (!isDummyResponse && !String.IsNullOrEmpty(w.error))
                    {//サーバ接続エラー、リトライしてもエラーで返ってくる
                        string msg = Localization.Get("NET_ERR_CANT_CONNECT_SRV_01");
                        NetworkManager.EnqueuePopup(msg,
                            new NetSysDefine.ClosingAction[] { NetSysDefine.ClosingAction.RETRY, NetSysDefine.ClosingAction.TITLE });
                        break;
                    }
                    else if (!isDummyResponse && (!w.isDone || String.IsNullOrEmpty(w.text)))
                    {//中断or応答なし
                        if (retryCount-- > 0)
                        {
                            CSDebug.LogWarning("[NetworkRequest] Retry connection.  (" + api.GetType() + ")");
                        }
                        else
                        {
                            NetworkManager.EnqueuePopup(Localization.Get("NET_ERR_CANT_CONNECT_SRV_02"), NetSysDefine.ClosingAction.TITLE);
                            break;
                        }
                    }
                    else
                    {
                        byte[] buf = w.bytes;
                        w.Dispose();

                        //JSONデータ生成
                        NetworkResponseParser parser = NetworkResponseParser.Create();
                        // The handler runs from the parser's Update on the main thread; a failed
                        // parse passes it null.
                        parser.OnFinishEvent += (d) =>
                        {
                            response = d;
                        };
                        parser.Parse(buf);
                        // IsExec stays true until the parser's main-thread Update has fired the
                        // event, so response has been set by the time this loop ends.
                        while (parser.IsExec)
                        {
                            yield return null;
                        }
                        parser.Dispose();

                        if (this == null)
                        {
                            if (response != null)
                            {
                                response.Dispose();
                            }
                            yield break;
                        }

                        //サーバから受け取ったデータをローカルデータへ取り込む
                        if (response == null)
                        {//正しくパースできない=サーバから不正なJSONを受け取った
                            // A null response means the body could not be split or read at all.
                            // DISP lets the popup chain move on to the next popup.
                            NetworkManager.EnqueuePopup(Localization.Get("NET_ERR_INVALID_JSON_FORMAT"), NetSysDefine.ClosingAction.DISP);
                        }
                        else if (response.IsError(api.IsIgnoreSession()))
                        {
                            //レスポンスデータ側のエラー処理
                            response.OnDataError();
                            // API data is applied and cached, and POPUP data is applied without
                            // caching; each is removed from the response after use. When the
                            // server sent no POPUP and nothing is queued, a generic popup is
                            // queued so the user still sees a message.
                            if (response.ContainsData("API"))
                            {
                                response.ApplyToLocal("API", true);
                            }
                            if (response.ContainsData("POPUP"))
                            {
                                response.ApplyToLocal("POPUP", false);
                            }
                            else if (!NetworkManager.SharedInstance.ExistsReservedPopup)
                            {
                                NetworkManager.EnqueuePopup(Localization.Get("NET_ERR_INVALID_RESPONSE"), NetSysDefine.ClosingAction.DISP);
                            }
                        }
                        else
                        {
                            // The request can act on the response before it is applied. The
                            // awaited coroutine can lead to this component being destroyed, hence
                            // the check after it.
                            yield return StartCoroutine(api.OnPreApplyResponseDataToLocal(response));
                            if (this == null)
                            {//OnPreApplyResponseDataToLocal()での処理結果によってはNetworkManagerが消されている可能性がある
                                if (response != null)
                                {
                                    response.Dispose();
                                }
                                yield break;
                            }
                            // ApplyToLocal disposes the response, so the Dispose below finds
                            // nothing to clear.
                            response.ApplyToLocal(true);
                            NetworkManager.SharedInstance.IncrementSessionCounter();
                            isError = false;
                        }
                        // Any reply that reached parsing ends the loop, whether it succeeded or
                        // not.
                        break;
                    }
                }
            }

            if (response != null)
            {
                response.Dispose();
            }
            //通信終了処理
            api.OnFinish(isError);
            // isError is false only on the success path above. The callback runs after OnFinish in
            // both cases.
            if (onClosingDelegate != null)
            {
                onClosingDelegate(api);
            }
        }
    }
}
