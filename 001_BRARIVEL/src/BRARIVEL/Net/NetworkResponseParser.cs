/*
 * Turns the raw bytes of a server reply into a NetworkResponse on a worker thread and reports the
 * result back on the main thread. Parse starts the thread. ThreadWork splits the text into named
 * sections, lets NetworkManager's hook edit them, and builds one ResponseBase per section from the
 * matching ResponseData property type. Update then raises OnFinishEvent once and clears IsExec.
 * Callers create the parser with Create, call Parse, wait while IsExec is true, then call Dispose.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Collections.Generic;

using UnityEngine;
using LitJson;
using BradeRel.Unity;

namespace BRARIVEL.Net
{
    /// <summary>
    /// サーバから受け取ったデータを解析してインスタンスにする
    /// </summary>
    public class NetworkResponseParser : MonoBehaviour
    {
        public event System.Action<NetworkResponse> OnFinishEvent;

        private Thread thread;
        private bool isProcessing = false;
        /// <summary>
        /// The worker thread sets this when it finishes, and Update clears it on the main thread,
        /// which is where the event is raised.
        /// </summary>
        private bool isNeedCallback = false;

        private Stopwatch stopwatch = new Stopwatch();  // 処理時間計測用
        private NetworkResponse resultData = null;

        /// <summary>
        /// 処理中か知らせる
        /// true:処理中 / false:処理完了している
        /// </summary>
        public bool IsExec { get { return isProcessing; } }

        /// <summary>
        /// 作成
        /// </summary>
        public static NetworkResponseParser Create()
        {
            GameObject go = new GameObject("JsonParser");
            // The parser object survives scene loads, so a scene change during a request does not
            // destroy it mid-parse.
            DontDestroyOnLoad(go);
            return go.AddComponent<NetworkResponseParser>();
        }

        /// <summary>
        /// サーバから受け取ったデータ(生)の解析を開始する
        /// </summary>
        /// <param name="json">サーバから受け取ったJSONデータをbyte配列にしたもの</param>
        public void Parse(byte[] json)
        {
            // IsExec turns true before the thread starts, so a caller that polls it right after
            // Parse waits.
            isProcessing = true;
            thread = new Thread(new ParameterizedThreadStart(ThreadWork));
            thread.Start(json);
        }

        /// <summary>
        /// インスタンスの削除
        /// </summary>
        public void Dispose()
        {
            Destroy(gameObject);
        }

        //------------------------------------
        // Override
        //------------------------------------
        /// <summary>
        /// 終了時処理
        /// </summary>
        private void OnDestroy()
        {
            if (thread != null)
            {
                // Destroying the object while parsing aborts the worker thread.
                thread.Abort();
                CSDebug.LogWarning("Abort!!");
            }
            thread = null;
            resultData = null;
        }

        /// <summary>
        /// データの解析(スレッドで動かしている内容)
        /// </summary>
        /// <param name="arg">サーバから受け取ったデータ(byte配列)</param>
        private void ThreadWork(object arg)
        {
            byte[] json = (byte[])arg;
            stopwatch.Start();

            try
            {
                //レスポンスで受け取ったデータにバラバラに入っているパースするものを仕分け
                Dictionary<string, ResponseBase> parseResult = new Dictionary<string, ResponseBase>();
                // The bytes are decoded as UTF-8 and split into a map from section name to raw
                // JSON characters. NetworkManager's hook runs here, on the worker thread, before
                // any section is parsed.
                Dictionary<string, char[]> responses = NetworkUtility.SplitJsonData(Encoding.UTF8.GetChars(json));
                NetworkManager.SharedInstance.OnPreParseResponseData(responses);
                Type dataType = typeof(ResponseData);

                //jsonデータの解析
                foreach (KeyValuePair<string, char[]> response in responses)
                {
                    try
                    {
                        // The section name must match a property of ResponseData; that property's
                        // type is created and parses the section. An unknown name makes
                        // GetProperty return null and the next access throws, so that section is
                        // skipped, as is any section whose parse fails.
                        ResponseBase cls = Activator.CreateInstance(dataType.GetProperty(response.Key).PropertyType) as ResponseBase;
                        JsonReader reader = new JsonReader(new System.IO.StreamReader(new System.IO.MemoryStream(Encoding.UTF8.GetBytes(response.Value))));
                        parseResult.Add(response.Key, cls.Parse(reader));
                        reader.Close();
                    }
                    catch(Exception)
                    {
                        // 解析できないデータは読み飛ばす
                    }
                }

                resultData = new NetworkResponse(parseResult);
            }
            catch (Exception)
            {
                // A failure outside the per-section loop yields null, which NetworkRequest reports
                // as an invalid JSON reply.
                resultData = null;
            }

            stopwatch.Stop();

            // The thread only flags that a result is ready; Update hands resultData over on the
            // main thread.
            isNeedCallback = true;
            thread = null;
        }

        /// <summary>
        /// メインスレッドで処理して欲しい部分(通信終了の旨を知らせる)
        /// </summary>
        private void Update()
        {
            if (isNeedCallback)
            {
                if (OnFinishEvent != null)
                {
                    // The event fires once and its handlers are dropped, then IsExec turns false.
                    OnFinishEvent(resultData);
                    OnFinishEvent = null;
                }
                isNeedCallback = false;
                isProcessing = false;
            }
        }
    }
}
