/*
 * Defines the common base for API requests. A subclass names its endpoint through ApiName, adds
 * public properties that GetRequestJson turns into JSON with LitJson, and may override IsValid,
 * IsIgnoreSession and the response hooks. Values added with AddDebugParam are kept apart and
 * returned by GetDebugJson. After a response arrives, OnPreApplyResponseDataToLocal is the
 * coroutine hook for writing response data locally, and OnFinish raises OnFinishEvent with the
 * error flag for every subscriber.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BradeRel.Unity;
using BRARIVEL.Net;

namespace BRARIVEL.Net
{
    /// <summary>APIリクエスト用クラス(ヘッダ部)
    /// 
    /// 自動生成で生成されます
    /// クライアント内で各リクエスト情報を扱うためのクラスです
    /// 
    /// </summary>
    public abstract class ReqBase
    {
        /// <summary>デバッグ用追加パラメータリスト
        /// 
        /// 任意の値を格納し、サーバの出力ログに出力できます。
        /// AddDebugParam()メンバ関数を使用して格納する。
        /// 
        /// </summary>
        private Dictionary<string, object> debugParams;

        /// <summary>API名取得
        /// 
        /// Json生成時に使用するAPI名を返す。
        /// 継承先でオーバーライドして、API名を取得できるようにする
        /// 
        /// </summary>
        /// <returns>API名を文字列で返す</returns>
        public abstract string ApiName ();

        /// <summary>通信結果イベント
        /// 
        /// 通信完了時点で実行
        /// 
        /// </summary>
        public event System.Action<bool> OnFinishEvent;

        /// <summary>セッション、認証情報使用無効
        /// 
        /// ログイン前に使用するリクエストなど、セッションをチェックしないリクエストを取り消ししたい場合
        /// オーバーライドして true にする
        /// 
        /// </summary>
        /// <returns>falseで利用する</returns>
        public virtual bool IsIgnoreSession ()
        {
            // False means the request takes part in session handling; ReqEventList and
            // ReqUserCheckAccount override this to return true.
            return false;
        }

        /// <summary> 妥当なクラスならtrueを返す
        /// </summary>
        public virtual bool IsValid ()
        {
            return true;
        }

        /// 文字列の妥当検査
        protected static bool IsValid_string (string str, bool bRequired)
        {
            // When optional, any string passes, null included. When required, null and empty fail,
            // but whitespace passes.
            if (!bRequired)
                return true;
            
            return !string.IsNullOrEmpty (str);
        }

        /// 指定整数の妥当検査
        protected static bool IsValid_sbyte (sbyte value, bool bRequired, sbyte min = sbyte.MinValue, sbyte max = sbyte.MaxValue)
        {
            // Every numeric check ignores bRequired. The range is inclusive at both ends, and the
            // defaults cover the whole type, so with no bounds every value passes. For example,
            // IsValid_int(0, true, 1, 10) is false and IsValid_int(10, true, 1, 10) is true.
            return value >= min && value <= max;
        }
        
        protected static bool IsValid_byte (byte value, bool bRequired, byte min = byte.MinValue, byte max = byte.MaxValue)
        {
            return value >= min && value <= max;
        }
        
        protected static bool IsValid_char (char value, bool bRequired, char min = char.MinValue, char max = char.MaxValue)
        {
            return value >= min && value <= max;
        }
        
        protected static bool IsValid_short (short value, bool bRequired, short min = short.MinValue, short max = short.MaxValue)
        {
            return value >= min && value <= max;
        }
        
        protected static bool IsValid_ushort (ushort value, bool bRequired, ushort min = ushort.MinValue, ushort max = ushort.MaxValue)
        {
            return value >= min && value <= max;
        }
        
        protected static bool IsValid_int (int value, bool bRequired, int min = int.MinValue, int max = int.MaxValue)
        {
            return value >= min && value <= max;
        }
        
        protected static bool IsValid_uint (uint value, bool bRequired, uint min = uint.MinValue, uint max = uint.MaxValue)
        {
            return value >= min && value <= max;
        }
        
        protected static bool IsValid_long (long value, bool bRequired, long min = long.MinValue, long max = long.MaxValue)
        {
            return value >= min && value <= max;
        }
        
        protected static bool IsValid_ulong (ulong value, bool bRequired, ulong min = ulong.MinValue, ulong max = ulong.MaxValue)
        {
            return value >= min && value <= max;
        }
        
        protected static bool IsValid_float (float value, bool bRequired, float min = float.MinValue, float max = float.MaxValue)
        {
            // NaN fails every comparison, so it is rejected even with the default bounds.
            return value >= min && value <= max;
        }

        /// <summary>デバッグ用パラメータの追加(反映先：POST/body/DEBUG/{paramName}
        /// </summary>
        /// <param name='paramName'>パラメータ名</param>
        /// <param name='value'>値</param>
        public void AddDebugParam (string paramName, int value)
        {    
            // The table is created on first use, and int and string values share it. Adding the
            // same name twice throws from Dictionary.Add.
            if (debugParams == null)
            {
                debugParams = new Dictionary<string, object> ();
            }
            debugParams.Add (paramName, value);
        }
        
        /// <summary>デバッグ用パラメータの追加(反映先：POST/body/DEBUG/{paramName}
        /// </summary>
        /// <param name='paramName'>パラメータ名</param>
        /// <param name='value'>値</param>
        public void AddDebugParam (string paramName, string value)
        {    
            if (debugParams == null)
            {
                debugParams = new Dictionary<string, object> ();
            }
            debugParams.Add (paramName, value);
        }

        /// <summary>Apiリクエスト時に送信するJSONを取得
        /// 
        /// Jsonは LitJson を利用して
        /// 
        /// </summary>
        /// <returns>リクエスト用のJSONを返す</returns>
        public virtual string GetRequestJson ()
        {
            // LitJson serializes the runtime type's public members, so a subclass's request
            // properties become the body with no extra code.
            return LitJson.JsonMapper.ToJson (this);
        }
        
        /// <summary>デバッグ用パラメータテーブルが登録されている場合はJSON文字列に変換し返す
        /// </summary>
        public virtual string GetDebugJson ()
        {
            if (debugParams == null)
            {
                // When no parameters were added, the result is an empty string, not an empty JSON
                // object.
                return string.Empty;
            }
            else
            {
                return LitJson.JsonMapper.ToJson (debugParams);
            }
        }

        /// <summary>レスポンスデータをローカルデータへ事前反映する。
        /// 
        ///
        ///
        /// </summary>
        public virtual IEnumerator OnPreApplyResponseDataToLocal (NetworkResponse res)
        {
            // The default hook yields once with nothing to apply; overrides replace it entirely.
            yield return null;
        }
        
        /// <summary>通信正常終了時に呼ばれる
        /// 
        /// 各ページクラスへの返却が行われる状態で呼ばれる。
        /// 受け付けるリスナーなどが存在しない場合も呼ばれる。
        /// 
        /// </summary>
        /// <param name='isErr'>エラー時にはなり、原因はログ参照</param>
        public virtual void OnFinish (bool isErr)
        {
            // Every subscriber receives the same flag. An override that skips the base call leaves
            // OnFinishEvent unraised.
            if (OnFinishEvent != null)
                OnFinishEvent (isErr);
        }
    }


}
