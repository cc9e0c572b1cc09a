/*
 * Queues server API requests and runs them one at a time from Update, putting a login request in
 * front when no session is held. It also drives the shared connecting icon, the percent label and
 * the tips panel. Callers add requests with ConnectBy. Update starts the head of requestList by
 * adding a NetworkRequest component and running its Send coroutine; the closing callback shows the
 * popups queued at timing 0, then ConnectionClosingProcess either removes the request or leaves it
 * for a retry. Session state lives in currentSession: GetSessionJson reads it,
 * ApplySessionFromServer replaces it and IncrementSessionCounter counts it up. Many static members
 * go through SharedInstance, so they need Awake to have run first.
 */
#define _CS_ENABLE_CONSOLE_LOG_

using UnityEngine;
using System;
using System.Collections.Generic;
using BradeRel.Unity;

namespace BRARIVEL.Net
{
    /// <summary>
    /// サーバーと通信する機能を提供する基底クラス
    /// </summary>
    public class NetworkManager : MonoBehaviour
    {
        // =------------------------------------------------------------------=
        // public
        // =------------------------------------------------------------------=

        // SR.OFFの判断
        public static bool SuppressDisplayIcon;

        /// <summary>
        /// While true, the EnqueuePopup overload that takes a ResPopup.Info sends popups to
        /// waitingPopupList, which only OpenWaitingPopup reads; the overloads that take a message
        /// string ignore this flag.
        /// </summary>
        public static bool PopupWaitFlag = false;
        /// <summary>
        /// 通信結果データ
        /// </summary>
        public static ResponseData ResponseCache;
        /// <summary>
        /// サーバ時刻
        /// </summary>
        public static DateTimeOffset ServerTime;
        /// <summary>
        /// 直近の通信で取得したデータ (初期化タイミング: API通信開始時)
        /// </summary>
        public static ResponseData RecentResponseCache;
        /// <summary>
        /// 現在データ接続しているサーバのURL
        /// </summary>
        public static string CurrentServerURL;
        /// <summary>
        /// 現在データ接続しているアセットサーバのURL
        /// </summary>
        public static string CurrentAssetURL;
        /// <summary>
        /// 現在データ接続しているPhotonServerのアプリケーションID
        /// </summary>
        public static string CurrentPhotonAppID;
        /// <summary>
        /// 現在データ接続しているPhotonServerのクライアントバージョン
        /// </summary>
        public static string CurrentPhotonVer;

        /// <summary>
        /// ダミーレスポンスを使用するか(デバッグモード時のみ有効)
        /// </summary>
        public bool UseDummyResponse;

		/// <summary>
		/// 実行中か？
		/// </summary>
		public static bool IsExec
		{
			// True while any request is queued or in flight. Requests leave the list only through
			// ConnectionClosingProcess (when the action is not RETRY), CancelReservedAPI or Reset.
			get { return SharedInstance.requestList.Count > 0; }
		}

		/// <summary>
		/// 接続中を表示するか？
		/// </summary>
		public static bool DisplayConnectingIcon
		{
			// Works as a reference count: each true adds one and each false removes one, clamped
			// at zero. Two shows followed by three hides leave 0 rather than -1, and the icon
			// stays wanted until every show has a matching hide.
			get { return SharedInstance.connectingIconDispCnt > 0; }
			set
			{
				if (value)
				{
					SharedInstance.connectingIconDispCnt++;
				}
				else
				{
					if (--SharedInstance.connectingIconDispCnt < 0)
					{
						SharedInstance.connectingIconDispCnt = 0;
					}
				}
			}
		}

		/// <summary>
		/// Drops the counter straight to zero, which cancels every outstanding show at once.
		/// </summary>
		public static void HideConnectingIcon()
		{
			SharedInstance.connectingIconDispCnt = 0;
		}

        /// <summary>
        /// この機能を実装したサブクラスのインスタンス
        /// </summary>
        public static NetworkManager SharedInstance { get; private set; }

        /// <summary>
        /// サーバから受け取ったポップアップ情報の受信待ちがあるか？
        /// </summary>
        public bool ExistsReservedPopup
        {
            // Counts only popupList; popups held in waitingPopupList are not included.
            get { return popupList.Count > 0; }
        }

        /// <summary>
        /// サーバー通信のデバッグ用実行モードが有効か？
        /// 実機アプリ公開(バージョンアップ)時には必ず無効にしてください。
        /// </summary>
        public bool IsDebugMode
        {
            get { return EnableDebugMode; }
        }

        /// <summary>
        /// パーセント表示(分子)
        /// </summary>
        public static int PercentCount
        {
            get { return SharedInstance.m_percentCount; }
            set
            {
                // A limit of 0 means no denominator has been set, so the value is ignored and no
                // division by zero happens. Example: count 3 with limit 4 gives 0.75, shown as
                // fixed-point text such as 75.00%.
                if (SharedInstance.m_percentLimit == 0) { return; }
                SharedInstance.m_percentCount = value;
                float per = (float)SharedInstance.m_percentCount / SharedInstance.m_percentLimit;
                SharedInstance.m_percentLabel.text = (100f * per).ToString("f") + "%";
            }
        }

        /// <summary>
        /// パーセント表示(分母)
        /// </summary>
        public static int PercentLimit
        {
            set
            {
                if (SharedInstance == null) { return; }
                // Setting a limit resets the count to 0, which shows 0%, and makes the label
                // visible. PercentCount does nothing until this has been given a non-zero value.
                SharedInstance.m_percentLimit = value;
                PercentCount = 0;
                SharedInstance.m_percentLabel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// パーセント表示
        /// </summary>
        public static bool IsPercent
        {
            set
            {
                if (SharedInstance == null) { return; }
                SharedInstance.m_percentLabel.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// 中央表示/右下表示
        /// </summary>
        public static bool ConnectingIconCenter
        {
            set { SharedInstance.SetConnectingIconCenter(value); }
        }

        /// <summary>
        /// プログレスチップ表示フラグ
        /// </summary>
        public static bool IsConnectingIcon
        {
            get
            {
                if (SharedInstance == null)
                { return false; }
                return SharedInstance.m_bTips;
            }
        }

        /// <summary>
        /// プログレスチップ表示
        /// </summary>
        public static void ShowConnectingIconTips()
        {
            ShowConnectingIconTips("TIPS_LOADING_TITLE");
        }

        public static void ShowConnectingIconTips(string tips)
        {
            // GetAll returns the candidate tip ids; an empty result leaves the tips hidden.
            List<string> tipsTitle = Localization.GetAll(tips);
            if (tipsTitle.Count <= 0)
            { return; }

            // Random.Range with int arguments excludes the upper bound, so the index always falls
            // inside the list.
            string id = tipsTitle[UnityEngine.Random.Range(0, tipsTitle.Count)];

            // Swapping BODY and TITLE in both directions gives both keys from a single id. An id
            // such as A_TITLE_1 gives title key A_TITLE_1 and body key A_BODY_1, and the id
            // A_BODY_1 gives the same pair.
            string title = Localization.Get(id.Replace("BODY", "TITLE"));
            string body = Localization.Get(id.Replace("TITLE", "BODY"));

            ShowConnectingIconTips(title, body);
        }

        /// <summary>
        /// プログレスチップ表示
        /// </summary>
        /// <param name="title"></param>
        /// <param name="body"></param>
        public static void ShowConnectingIconTips(string title, string body)
        {
            // Both position variants of the spinner are hidden so that only the tips panel shows;
            // HideConnectingIconTips later turns the centered variant back on.
            SharedInstance.m_connectingIconTips.gameObject.SetActive(true);
            SharedInstance.m_connectingIconTips.GetScript<TipsEffect>("PGM_tips_title").text = title;
            SharedInstance.m_connectingIconTips.GetScript<TipsEffect>("PGM_tips_body").text = body;

            SharedInstance.connectingIcon_Center.SetActive(false);
            SharedInstance.connectingIcon_RightBottom.SetActive(false);
            // Counts as one show on the display counter. ConnectingIconTipsTimer balances it eight
            // seconds later; Invoke calls that method by its name.
            DisplayConnectingIcon = true;
            SharedInstance.m_bTips = true;
            SharedInstance.Invoke("ConnectingIconTipsTimer", 8f);
        }

        /// <summary>
        /// プログレスチップを消す
        /// </summary>
        private void ConnectingIconTipsTimer()
        {
            // Undoes the show made by ShowConnectingIconTips. It is reached only through the
            // method name given to Invoke, so renaming it breaks that call.
            m_bTips = false;
            DisplayConnectingIcon = false;
        }

        /// <summary>
        /// プログレスチップ非表示
        /// </summary>
        public static void HideConnectingIconTips()
        {
            if (SharedInstance == null)
            { return; }
            // Clears both tip labels before hiding the panel. Update calls this on every frame
            // while the icon is inactive.
            SharedInstance.m_connectingIconTips.GetScript<TipsEffect>("PGM_tips_title").RemoveLabel();
            SharedInstance.m_connectingIconTips.GetScript<TipsEffect>("PGM_tips_body").RemoveLabel();

            SharedInstance.m_connectingIconTips.gameObject.SetActive(false);
            SharedInstance.SetConnectingIconCenter(true);
        }

        /// <summary>
        /// 協力対戦データ受信中にキャンセルされたかどうか.
        /// 現状は協力対戦でタイトルへ戻った時に使う.
        /// </summary>
        public static bool IsMultiplayCancel { get; set; }

        /// <summary>
        /// 協力対戦に戻ったときに接続確認画面でのキャンセルをスルーするか.
        /// </summary>
        public static bool IsIgnoreMultiplayCancel { get; set; }

        // =------------------------------------------------------------------=
        // protected
        // =------------------------------------------------------------------=

        //デバッグモードが有効か？
        [SerializeField]
        protected bool EnableDebugMode;

        // =------------------------------------------------------------------=
        // private
        // =------------------------------------------------------------------=

        //接続中アイコンのプレハブ
        [SerializeField]
        private GameObject connectingIconPrefab;
        //リクエスト一覧
        private List<ReqBase> requestList;
        //接続中
        private NetworkRequest networkRequest;
        //アクセスポップアップ一覧
        private List<ResPopup.Info> popupList;
        //アクセスポップアップ(待機中用)
        private List<ResPopup.Info> waitingPopupList;
        //現在のセッション情報
        private ResSession currentSession;
        //接続中アイコン表示カウンター
        private int connectingIconDispCnt;
        //強制的に接続中アイコンを非表示にする
        private bool forceHideConnectingIcon;
        //接続中アイコン
        private GameObject connectingIcon;
        //中心
        private GameObject connectingIcon_Center;
        //右下位置
        private GameObject connectingIcon_RightBottom;
        //パーセント(分子)
        private int m_percentCount = 0;
        //パーセント(分母)
        private int m_percentLimit = 0;
        //パーセントラベル
        private UILabel m_percentLabel = null;
        //プログレスチップ
        private UIBase m_connectingIconTips;
        //プログレスチップ表示フラグ
        private bool m_bTips = false;

        /************************************************************/
        /// <summary>
        /// サーバーへ送信する文字列に署名を付与するハッシュ値を生成する
        /// </summary>
        /// <param name='text'>
        /// サーバーへ送信する文字列(JSON)を渡します。
        /// </param>
        public virtual string CreateHashForRequest(string text)
        {
            // The base version returns an empty string, so json_chk is sent empty unless a
            // subclass overrides this. NetworkRequest calls it with the request JSON on every
            // attempt.
            return String.Empty;
        }

        /// <summary>
        /// サーバ通信において、サーバから取得したレスポンス(生データです)をパース前に加工したい場合に追加するメソッドです
        /// </summary>
        /// <param name="data">レスポンスのKeyValue</param>
        public virtual void OnPreParseResponseData(Dictionary<string, char[]> data)
        {
        }


        /// <summary>
        /// 送信するデータの一部に含めるセッション情報をjson化して取得します
        /// </summary>
        /// <returns>jsonの文字列</returns>
        public string GetSessionJson()
        {
            // With no session yet, only USER_ID (when non-zero) and CLIENT_VER are sent. Once a
            // session exists, SES_ID and SES_CNT take the place of USER_ID; a session with counter
            // 3 yields an object holding SES_ID, SES_CNT 3 and CLIENT_VER.
            Dictionary<string, object> data = new Dictionary<string, object>();
            if (currentSession == null)
            {
                if (BRARIVELNetwork.UserAccount.UserID != 0)
                {
                    data["USER_ID"] = BRARIVELNetwork.UserAccount.UserID;
                }
            }
            else
            {
                data["SES_ID"] = currentSession.ID;
                data["SES_CNT"] = currentSession.COUNTER;
            }
            data["CLIENT_VER"] = ClientDefine.ClientVersion;
            return LitJson.JsonMapper.ToJson(data);
        }

        /// <summary>
        /// サーバのデータからセッション情報を反映させる
        /// </summary>
        /// <param name="s">サーバから受け取ったセッション情報</param>
        public void ApplySessionFromServer(ResSession s)
        {
            // A null argument clears the session, so Update puts a login in front of the next
            // request that does not ignore sessions. When both sessions exist, only ID and STATUS
            // are copied, so the locally kept COUNTER survives.
            if (currentSession == null || s == null)
            {
                currentSession = s;
            }
            else
            {
                currentSession.ID = s.ID;
                currentSession.STATUS = s.STATUS;
            }
        }

        /// <summary>
        /// サーバ時刻を取得し、端末内に保持されている時刻を上書きする
        /// </summary>
        /// <param name="time">サーバから取得した時刻(形式:"2011/09/01 12:13:14")</param>
        public void UpdateTime(string time)
        {
            // The text is read as a time at offset +09:00, so 2011/09/01 12:13:14 becomes 03:13:14
            // UTC. Update then moves it forward by frame time.
            ServerTime = DateTimeOffset.Parse(time + " +09:00");
        }

        /// <summary>
        /// サーバに送信したセッションのカウンターを増やす(サーバと同期をとるため)
        /// </summary>
        public void IncrementSessionCounter()
        {
            if (currentSession != null)
            {
                // NetworkRequest calls this after each successful response, so SES_CNT in the next
                // request is one higher. It does nothing before a session exists.
                currentSession.COUNTER++;
                CSDebug.Log("[NetworkManager] Increment session counter: " + currentSession.COUNTER);
            }
        }

        /// <summary>
        /// サーバから受け取ったポップアップを予約しておく
        /// 予約されたポップアップは、OpenRegisteredPopup() が呼ばれたタイミングで開かれる
        /// </summary>
        /// <param name="popup">サーバから受け取ったポップアップ</param>
        public static void EnqueuePopup(ResPopup.Info popup)
        {
            if (SharedInstance != null)
            {
                // Only this overload follows PopupWaitFlag.
                if (PopupWaitFlag)
                {
                    SharedInstance.waitingPopupList.Add(popup);
                }
                else
                {
                    SharedInstance.popupList.Add(popup);
                }
            }
        }

        /// <summary>
        /// ポップアップを予約しておく
        /// 予約されたポップアップは、OpenRegisteredPopup() が呼ばれたタイミングで開かれる
        /// </summary>
        /// <param name="message">ポップアップに表示するメッセージ</param>
        /// <param name="btnTapClosingAct">ポップアップを閉じた時のアクション（NetSysDefine.ClosingAction参照）</param>
        public static void EnqueuePopup(string message, NetSysDefine.ClosingAction btnTapClosingAct)
        {
            if (SharedInstance != null)
            {
                // Always added to popupList, whatever PopupWaitFlag says.
                SharedInstance.popupList.Add(new ResPopup.Info(null, message, btnTapClosingAct));
            }
        }

        /// <summary>
        /// ポップアップを予約しておく
        /// 予約されたポップアップは、OpenRegisteredPopup() が呼ばれたタイミングで開かれる
        /// </summary>
        /// <param name="message">ポップアップに表示するメッセージ</param>
        /// <param name="btnTapClosingAct">ポップアップを閉じた時のアクション（NetSysDefine.ClosingAction参照）</param>
        public static void EnqueuePopup(string message, NetSysDefine.ClosingAction[] btnTapClosingAct)
        {
            if (SharedInstance != null)
            {
                SharedInstance.popupList.Add(new ResPopup.Info(null, message, btnTapClosingAct));
            }
        }

        /// <summary>
        /// [Networkの中から呼んではいけない] Networkの終了処理実行時に、サーバから取得したポップアップを表示したい場合に呼んでください
        /// </summary>
        /// <param name="timing">0:通常 / 1:プリロード中(ProgressBar表示内にて)</param>
        /// <param name="onCloseDelegate">ポップアップの終了処理</param>
        public static void OpenRegisteredPopup(int timing, System.Action<NetSysDefine.ClosingAction> onCloseDelegate)
        {
            // Takes the first popup in popupList whose TIMING matches and removes it from the
            // list. When none is left, the caller is told NONE at once.
            ResPopup.Info popup = SharedInstance.GetOpenPopup(timing);    //0:通常/1:プリロード中
            if (popup == null)
            {
                if (onCloseDelegate != null)
                {
                    onCloseDelegate(NetSysDefine.ClosingAction.NONE);
                }
                return;
            }
            // Each button press either ends the chain or, for NONE, DISP and PROGRESS, recurses to
            // open the next queued popup of the same timing. Queued popups therefore show one
            // after another until one ends the chain or the queue runs out.
            SharedInstance.OpenPopup(popup, (button) =>
                                         {
											//Photonオンライン/デバッグサーバ接続中である.
											if(!IsIgnoreMultiplayCancel)
											{
												// Unless IsIgnoreMultiplayCancel is set, CANCEL or
												// RETRY while Photon is connected or a
												// PhotonDataBase instance exists tears down the
												// multiplayer session instead of the normal
												// handling. The instance is destroyed, the lobby
												// callbacks are reset, Photon is disconnected and
												// the coop and PvP flags are cleared.
												if(button.ACTION==(int)(NetSysDefine.ClosingAction.CANCEL) ||
													button.ACTION==(int)(NetSysDefine.ClosingAction.RETRY) )
												{
													bool bReturnRobby=PhotonNetwork.connected || PhotonDataBase.GetInst()!=null;
													if(bReturnRobby)
													{
														if(PhotonDataBase.GetInst()!=null)
														{
															PhotonDataBase.GetInst().IsEnableReturnMultyplayRobby = false;
														    UnityEngine.Object.Destroy(PhotonDataBase.GetInst().gameObject);
														}

														if(Screen_MultiplayCoop.PhotonLobby!=null)
														{
															Screen_MultiplayCoop.PhotonLobby.ResetAllCallbacks();
														}
													    PhotonNetwork.Disconnect();
														GameStateManager.IsCoopPlay = false;
														GameStateManager.IsPvP = false;

														// The callback gets NONE rather than the pressed
														// button, so ConnectionClosingProcess removes the
														// request instead of retrying it.
														IsMultiplayCancel = true;
														
														//ポップアップとかの後始末
														SharedInstance.RemoveAllPopup(timing);
														if (onCloseDelegate != null)
														{
														    onCloseDelegate(NetSysDefine.ClosingAction.NONE);
														}

														//協力対戦シーンに戻る
														if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Scenes.GetSceneName(ESceneID.eMULTIPLAY))
														{
															Scene_Multiplay.UpdateScreen_MultiplayTop();
														}
														else
														{
															Scenes.Change(ESceneID.eMULTIPLAY, null);
														}
														return;
													}
												}
											}

											// 通常ルート
											switch ((NetSysDefine.ClosingAction)button.ACTION)
											{
											 case NetSysDefine.ClosingAction.CANCEL:
											 case NetSysDefine.ClosingAction.RETRY:
											 case NetSysDefine.ClosingAction.HOME:
												 // Clears the rest of this timing's popups so they do
												 // not show later, then passes the pressed action on.
												 // A RETRY here leaves the request queued for another
												 // try.
												 SharedInstance.RemoveAllPopup(timing);
												 if (onCloseDelegate != null)
												 {
													 onCloseDelegate((NetSysDefine.ClosingAction)button.ACTION);
												 }
												 break;
											 case NetSysDefine.ClosingAction.OPENURL:
												 SharedInstance.RemoveAllPopup(timing);
												 // The callback is not invoked on this path, nor for
												 // PURCHASE or TITLE below.
												 Application.OpenURL(button.URL);
												 break;
											 case NetSysDefine.ClosingAction.PURCHASE:
												 SharedInstance.RemoveAllPopup(timing);
												 break;
											 case NetSysDefine.ClosingAction.TITLE:
													//Photonオンライン/デバッグサーバ接続中である.
													if (PhotonNetwork.connected || PhotonDataBase.GetInst() != null)
													{
														if (PhotonDataBase.GetInst() != null)
														{
															PhotonDataBase.GetInst().IsEnableReturnMultyplayRobby = false;
															UnityEngine.Object.Destroy(PhotonDataBase.GetInst().gameObject);
														}

														if (Screen_MultiplayCoop.PhotonLobby != null)
														{
															Screen_MultiplayCoop.PhotonLobby.ResetAllCallbacks();
														}
														PhotonNetwork.Disconnect();
														GameStateManager.IsCoopPlay = false;
														GameStateManager.IsPvP = false;
													}

													SharedInstance.RemoveAllPopup(timing);
													Scenes.Change(ESceneID.eReboot, null);
													break;
											 case NetSysDefine.ClosingAction.NONE:
											 case NetSysDefine.ClosingAction.DISP:
											 case NetSysDefine.ClosingAction.PROGRESS:
												 OpenRegisteredPopup(timing, onCloseDelegate);
												 break;
											}
                                         });
        }

        /// <summary>
        /// 予約中のAPIをキャンセルする
        /// </summary>
        protected void CancelReservedAPI()
        {
            // While a request is in flight, the first two entries are kept and only entries from
            // index 2 up are removed, last first. Example: 5 queued entries become 2; with 2 or
            // fewer, nothing is removed.
            if (networkRequest != null)
            {
                // i=0 は送信中
                // i=1 は受信中に差し込んでいるloginapi
                // 以上２つはキャンセルしない
                for (int i = requestList.Count - 1; i > 1; i--)
                {
                    requestList.RemoveAt(i);
                }
            }
            else
            {
                // With nothing in flight, the whole queue is dropped.
                requestList.Clear();
            }
        }

        // =------------------------------------------------------------------=
        // override
        // =------------------------------------------------------------------=
        protected virtual void Awake()
        {
            // A later instance overwrites SharedInstance, so the static members act on whichever
            // instance ran Awake last.
            SharedInstance = this;

            requestList = new List<ReqBase>();
            popupList = new List<ResPopup.Info>(8);
            waitingPopupList = new List<ResPopup.Info>(8);
            // ResponseCache is rebuilt here, constructed with null, so each Awake starts a new
            // cache.
            ResponseCache = new ResponseData(null);

            // 接続中アイコンのインスタンス
            if (connectingIconPrefab != null)
            {
                // The icon is parented under this object and starts hidden; Update sets its
                // visibility each frame. Without a prefab, the icon fields stay null.
                connectingIcon = Instantiate(connectingIconPrefab) as GameObject;
                connectingIcon.transform.SetParentWithKeepPosRotScale(this.transform);
                connectingIcon.SetActive(false);

                // パーセント
                foreach (UILabel label in connectingIcon.GetComponentsInChildren<UILabel>(true))
                {
                    // Passing true to GetComponentsInChildren includes inactive children, so the
                    // label is found even when it is hidden in the prefab. It stays hidden until
                    // PercentLimit is set.
                    if (label.name == "Lab_percent")
                    {
                        m_percentLabel = label;
                        m_percentLabel.gameObject.SetActive(false);
                        break;
                    }
                }

                // 中央表示/右下表示
                foreach (Transform child in connectingIcon.transform)
                {
                    // Only direct children are checked. The tips child gets a UIBase added at
                    // runtime so its tip labels can be looked up by name.
                    if (child.name == "Center")
                    {
                        connectingIcon_Center = child.gameObject;
                    }
                    else if (child.name == "BottomRight")
                    {
                        connectingIcon_RightBottom = child.gameObject;
                    }
					else if(child.name=="tips")
					{
						m_connectingIconTips=child.gameObject.AddComponent<UIBase>();
					}
                }
            }
        }

        protected virtual void Update()
        {
            // サーバ時刻の更新
            if(ServerTime.Year >= 2015)
            {
                // A default DateTimeOffset has year 1 and fails this check, so the clock only
                // moves once UpdateTime has set a time. After that it advances by scaled frame
                // time.
                ServerTime = ServerTime.AddSeconds(Time.deltaTime);
            }

            // 接続先URLが未設定ならAPIは実行しない
            if (string.IsNullOrEmpty(CurrentServerURL))
            {
                // Returning here also skips the icon visibility update below, so the icon keeps
                // its last state.
                return;
            }

            // APIの通信開始
            if (requestList != null && requestList.Count > 0 && networkRequest == null)
            {
                //未ログイン、あるいはセッション切れしていたら、ログインする
                if (!requestList[0].IsIgnoreSession() && currentSession == null && !ExistsRequstApiInList("user/Login"))
                {
                    // Only the head request is checked. Inserting at 0 makes the login run first;
                    // the original request follows once the login is removed from the list.
                    CSDebug.Log("未ログイン、あるいはセッション切れしているのでログインします。");
                    requestList.Insert(0, NetworkUtility.CreateLoginRequestAPI() as ReqBase);
                }
                // networkRequest stays non-null until ConnectionClosingProcess, so only one
                // request runs at a time. Each start adds one show to the icon counter, and
                // ConnectionClosingProcess takes it back.
                DisplayConnectingIcon = true;
                StartRequestAPI(requestList[0]);
            }

            // 強制非表示を適用
            if (connectingIcon != null)
            {
                // The icon shows only when it is not suppressed, the counter is positive and no
                // popup from a finished request is open.
                connectingIcon.SetActive(!SuppressDisplayIcon && DisplayConnectingIcon && !forceHideConnectingIcon);
            }

            if (!connectingIcon.activeInHierarchy)
            {//非表示
                // While the icon is hidden, the percent label and the tips are reset every frame.
                IsPercent = false;
                HideConnectingIconTips();
            }
        }

        protected virtual void OnLevelWasLoaded()
        {
            // A scene load cancels every outstanding show of the icon.
            connectingIconDispCnt = 0;
        }

        /// <summary>
        /// サーバへの接続
        /// </summary>
        public static void ConnectBy(ReqBase api)
        {
            CSDebug.Log("[NetworkManager] Connect by " + api.GetType());
            // Requests are only queued here; Update starts them in order, each after the previous
            // one has closed.
            SharedInstance.requestList.Add(api);
        }

        /// <summary>
        /// 複数のAPIの一挙実行
        /// </summary>
        public static void ConnectBy(ReqBase[] apis)
        {
            for (int i = 0; i < apis.Length; i++)
            {
                CSDebug.Log("[NetworkManager] Connect by " + apis[i].GetType());
            }
            SharedInstance.requestList.AddRange(apis);
        }

        /// <summary>
        /// ネットワーク通信のステータスをリセットします
        /// </summary>
		public static void Reset()
		{
			// The Send coroutine runs on this object, not on the component. After this Destroy,
			// its checks of its own reference find null and it stops. Because networkRequest is
			// cleared before CancelReservedAPI runs, that call takes the branch that empties the
			// whole queue.
			Destroy(SharedInstance.networkRequest);
			SharedInstance.networkRequest = null;

			SharedInstance.CancelReservedAPI();
			// Asks only for a generation 0 collection.
			System.GC.Collect(0);

			//これでプログレスアイコンの表示を消す
			SharedInstance.connectingIconDispCnt = 0;
		}

        /// <summary>
        /// APIの通信を開始する
        /// </summary>
        /// <param name="requestAPI">実行するAPI情報</param>
        private void StartRequestAPI(ReqBase requestAPI)
        {
            CSDebug.Log("[NetworkManager] StartRequestAPI " + requestAPI.GetType());

            // Each request gets a fresh NetworkRequest component. The coroutine is started on this
            // NetworkManager, so it keeps running if that component is destroyed.
            networkRequest = gameObject.AddComponent<NetworkRequest>();
            // RecentResponseCache is rebuilt for each request with the ignore list of
            // ResponseCache, so it holds only this request's data.
            RecentResponseCache = new ResponseData(ResponseCache.IgnoreList);
            StartCoroutine(networkRequest.Send(requestAPI, (api) =>
            {
                // Hides the icon while the server popups are open; the flag is lifted when the
                // popup chain reports its closing action.
                forceHideConnectingIcon = true;
                OpenRegisteredPopup(0, (closingAction) =>
                {
                    forceHideConnectingIcon = false;
                    ConnectionClosingProcess(api, closingAction);
                });
            }));
        }

        /// <summary>
        /// サーバへの接続中止
        /// 必ずAPIをCloseするように
        /// </summary>
        private void ConnectionClosingProcess(ReqBase api, NetSysDefine.ClosingAction closingAction)
        {
            // Clearing networkRequest lets Update start the next head of the queue on a later
            // frame.
            Destroy(networkRequest);
            networkRequest = null;

            DisplayConnectingIcon = false;
            // On RETRY, the request stays at the head, so Update sends it again with a new
            // NetworkRequest.
            if (closingAction == NetSysDefine.ClosingAction.RETRY)
            {
                //再チャレンジの場合、何もしない
            }
            else
            {
                requestList.Remove(api);

                if (closingAction == NetSysDefine.ClosingAction.HOME)
                {
                    // Reports the request as failed once more before switching to the home scene.
                    api.OnFinish(true);
                    Scenes.Change(ESceneID.eHOME, null);
                }
            }
        }

        /// <summary>
        /// ポップアップリストからポップアップデータを取り出す
        /// </summary>
        private ResPopup.Info GetOpenPopup(int openTiming)
        {
            // Returns the first match in insertion order and removes it; popups of other timings
            // stay in place.
            for (int i = 0; i < popupList.Count; ++i)
            {
                if (popupList[i].TIMING == openTiming)
                {
                    ResPopup.Info popup = popupList[i];
                    popupList.Remove(popup);
                    return popup;
                }
            }
            return null;
        }

        /// <summary>
        /// ポップアップリストからポップアップデータを取り出す(待機中用)
        /// </summary>
        private ResPopup.Info GetOpenWaitingPopup(int openTiming)
        {
            // Same lookup as GetOpenPopup, but on the waiting list.
            for (int i = 0; i < waitingPopupList.Count; ++i)
            {
                if (waitingPopupList[i].TIMING == openTiming)
                {
                    ResPopup.Info popup = waitingPopupList[i];
                    waitingPopupList.Remove(popup);
                    return popup;
                }
            }
            return null;
        }

        /// <summary>
        /// ポップアップを開く(待機中用)
        /// </summary>
        public void OpenWaitingPopup(int openTiming, System.Action<ResPopup.Button> onCloseDelegate)
        {
            // A missing callback is replaced with an empty one so Init always receives a delegate.
            // Nothing opens when no waiting popup matches.
            if (onCloseDelegate == null)
            {
                onCloseDelegate = (button) =>
                {
                };
            }
            ResPopup.Info popup = GetOpenWaitingPopup(openTiming);    //0:通常/1:プリロード中
            if (popup == null)
            { return; }
            PopupManager.Create<ServerResponsePopup>("PopupServerResponse").Init(popup, onCloseDelegate);
        }

        /// <summary>
        /// ポップアップを開く
        /// </summary>
        private void OpenPopup(ResPopup.Info setting, System.Action<ResPopup.Button> onCloseDelegate)
        {
            if (onCloseDelegate == null)
            {
                onCloseDelegate = (button) =>
                {
                };
            }
            PopupManager.Create<ServerResponsePopup>("PopupServerResponse").Init(setting, onCloseDelegate);
        }

        /// <summary>
        /// ポップアップリストからポップアップを全削除
        /// </summary>
        private void RemoveAllPopup(int timing)
        {
            while (GetOpenPopup(timing) != null) continue;
        }

        /// <summary>
        /// 指定したAPINameのリクエストが送信リストの中に存在したらtrue
        /// </summary>
        /// <param name="apiName"></param>
        /// <returns></returns>
        private bool ExistsRequstApiInList(string apiName)
        {
            // Compares the ApiName of every queued request, including the one in flight.
            foreach (var request in requestList)
            {
                if (request.ApiName() == apiName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 中央表示/右下表示
        /// </summary>
        private void SetConnectingIconCenter(bool isCenter)
        {
            // Exactly one of the two icon variants is active after this call.
            connectingIcon_Center.SetActive(isCenter);
            connectingIcon_RightBottom.SetActive(!isCenter);
        }
    }

}
