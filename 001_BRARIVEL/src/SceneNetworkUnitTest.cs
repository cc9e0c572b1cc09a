/*
 * Runs a network test scene. Start loads every master-data table from file one by one, runs server
 * selection, then runs UnitTestMain, which performs the login request sequence as nested
 * coroutines, while OnGUI shows progress text. Other TestProc coroutines build requests for a
 * debug popup, user status, the master list and a full quest flow. Every request goes through
 * Connect, which stores the request's finish result in the shared isError field and waits until
 * NetworkManager.IsExec is false; each step checks isError right after and stops its chain on
 * failure. Start finally waits for the network to go idle and shows a success or error message.
 */
#define _CS_ENABLE_CONSOLE_LOG_

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using BradeRel.Unity;


public class SceneNetworkUnitTest : MonoBehaviour
{
	/// <summary>
	/// Shared by all coroutines and overwritten by every finished request or master load, so it
	/// must be checked immediately after each awaited step.
	/// </summary>
	bool isError;

	string printScreenText;
	string printScreenSubText;

	int frameCounter;

	IEnumerator Start()
	{
		bool isEnd = false;

		frameCounter = 0;

		var sysRoot = GameObject.Find("_System");
		if (sysRoot != null)
		{
			var camera = sysRoot.GetComponentInChildren<Camera>();

			camera.clearFlags = CameraClearFlags.SolidColor;
			camera.backgroundColor = Color.black;
		}

		// Set before any master load or request, so every later call in this scene runs with it
		// on.
		BRARIVEL.Net.NetworkManager.SharedInstance.UseDummyResponse = true;


		printScreenText = "マスターデータ読み込み中…";
		foreach (BRARIVEL.Net.Master.MasterData.ID ID in System.Enum.GetValues(typeof(BRARIVEL.Net.Master.MasterData.ID)))
		{
			// isError is reset for each ID, so after the loop it reflects only the last table
			// loaded. isEnd is reset so that each load is awaited before the next one starts.
			isEnd = false;
			isError = false;

			BRARIVEL.Net.Master.MasterDataManager.SharedInstance.LoadToCacheFromFile(ID, (bool isErr) =>
																				   {
																				       isError = isErr;
																				       isEnd = true;

																				       CSDebug.Log("Loaded master data.   isError = " + isError);
																				   });

			while (!isEnd) yield return null;
		}

		if (!isError)
		{
			printScreenText = "接続先サーバ選択中…";
			isEnd = false;

			BRARIVEL.Net.BRARIVELNetwork.StartServerSelect(() => 
			                                     {
				                                     isEnd = true;
			                                     });

			while (!isEnd) yield return null;


			CSDebug.Log("########## 通信テスト開始 ##########");

			isError = false;
			// Started by name, so this coroutine can be stopped by name as well; Start waits on it
			// until the whole chain of requests has finished.
			yield return StartCoroutine("UnitTestMain");
		}

		while (BRARIVEL.Net.NetworkManager.IsExec) yield return null;

		if (isError)
		{
			CSDebug.LogError("########## 通信テストエラー終了 ##########");
			printScreenText = "エラーが発生しました";
		}
		else
		{
			CSDebug.Log("########## 通信テスト終了 ##########");
			printScreenText = "テストは正常に終了しました";
		}
	}

	void Update()
	{
		// Counted every frame and drawn in OnGUI, so a stalled counter shows that the frame loop
		// itself has stopped.
		frameCounter++;
	}

	IEnumerator UnitTestMain()
	{
		yield return StartCoroutine(TestProcLogin());
		if (isError) yield break;
	}


	/// <summary>
	/// Builds a one-button popup description and attaches it to a debug request before sending it
	/// through Connect.
	/// </summary>
	public IEnumerator TestProcDebug()
	{
		var api = new BRARIVEL.Net.ReqDbgPopupTest();
		var plist = new List<BRARIVEL.Net.ResPopup.Info>();
		var blist = new List<BRARIVEL.Net.ResPopup.Button>();

		blist.Add(new BRARIVEL.Net.ResPopup.Button("OK", BRARIVEL.Net.NetSysDefine.ClosingAction.DISP, string.Empty));
		plist.Add(new BRARIVEL.Net.ResPopup.Info("One button popup dialog.", blist.ToArray()));

		api.SetDebugPopup(new BRARIVEL.Net.ResPopup(plist.ToArray()));
		yield return StartCoroutine(Connect(api));

		if (isError) yield break;
	}

	IEnumerator TestProcLogin()
	{
		printScreenText = "ログイン通信中…";

		{
			var api = new BRARIVEL.Net.ReqServerStatus();

			api.PLATFORM = BRARIVEL.Net.NetSysDefine.PlatformID;

			yield return StartCoroutine(Connect(api));
		}
		if (isError) yield break;


		if (BRARIVEL.Net.BRARIVELNetwork.UserAccount.Exists)
		{
			var api = new BRARIVEL.Net.ReqUserCheckAccount();

			api.USER_ID = BRARIVEL.Net.BRARIVELNetwork.UserAccount.UserID;
			api.GUID = BRARIVEL.Net.BRARIVELNetwork.UserAccount.GUID;

			yield return StartCoroutine(Connect(api));
		}
		if (isError) yield break;


		// Exists is evaluated again here instead of using an else branch, so this step sees the
		// account state as left after the check-account request.
		if (!BRARIVEL.Net.BRARIVELNetwork.UserAccount.Exists)
		{
			var api = new BRARIVEL.Net.ReqUserCreate();

			api.PLATFORM = BRARIVEL.Net.NetSysDefine.PlatformID;
			api.GUID = BRARIVEL.Net.BRARIVELNetwork.UserAccount.GUID;

			yield return StartCoroutine(Connect(api));
		}
		if (isError) yield break;


		{
			var api = BRARIVEL.Net.NetworkUtility.CreateLoginRequestAPI();

			yield return StartCoroutine(Connect(api));
		}
		if (isError) yield break;
	}

	IEnumerator TestProcGetUserInfo()
	{
		printScreenText = "ユーザ情報取得通信中…";

		var api = new BRARIVEL.Net.ReqUserStatus();

		yield return StartCoroutine(Connect(api));

		yield return null;
	}

	IEnumerator TestProcMaster()
	{
		printScreenText = "マスターデータ取得通信中…";

		var api = new BRARIVEL.Net.ReqMasterList();

		api.MASTER = new Dictionary<string, string>();
		foreach (BRARIVEL.Net.Master.MasterData.ID ID in System.Enum.GetValues(typeof(BRARIVEL.Net.Master.MasterData.ID)))
		{
			var name = System.Enum.GetName(typeof(BRARIVEL.Net.Master.MasterData.ID), ID);

			api.MASTER[name] = "0";
		}

		yield return StartCoroutine(Connect(api));

		yield return null;
	}

	IEnumerator TestProcQuest()
	{
		printScreenText = "クエスト関連通信中…";

		{
			var api = new BRARIVEL.Net.ReqQuestList();

			yield return StartCoroutine(Connect(api));
		}
		if (isError) yield break;


		// Uses quest 1 from the cached master data. The requests then go in this order: start,
		// give up, start again, each section with its battles in order, and finally finish.
		var questInfo = BRARIVEL.Net.Master.MasterDataManager.SharedInstance.Cache.QUEST.GetQuestDetailedInfo(1);


		printScreenSubText = "クエスト開始: " + questInfo.NAME;
		{
			var api = new BRARIVEL.Net.ReqQuestQuestStart();

			api.QUEST_CN = questInfo.CN;

			yield return StartCoroutine(Connect(api));
		}
		if (isError) yield break;


		printScreenSubText = "クエストギブアップ";
		{
			var api = new BRARIVEL.Net.ReqQuestQuestGiveUp();

			api.QUEST_CN = questInfo.CN;

			yield return StartCoroutine(Connect(api));
		}
		if (isError) yield break;


		printScreenSubText = "クエスト開始: " + questInfo.NAME;
		var QQS = new BRARIVEL.Net.ReqQuestQuestStart();

		QQS.QUEST_CN = questInfo.CN;

		yield return StartCoroutine(Connect(QQS));

		if (isError) yield break;


		foreach (var section in questInfo.SECTION)
		{
			printScreenSubText = "セクション開始";
			var QSS = new BRARIVEL.Net.ReqQuestSectionStart();

			QSS.QUEST_CN = questInfo.CN;
			QSS.SECTION_NO = section.NO;

			yield return StartCoroutine(Connect(QSS));

			if (isError) yield break;



			for (var i = 0; i < section.BATTLE.Length; i++)
			{
				printScreenSubText = "バトル開始";
				var QBS = new BRARIVEL.Net.ReqQuestBattleStart();

				QBS.QUEST_CN = questInfo.CN;
				QBS.SECTION_NO = section.NO;
				// Battle numbers are 1-based, so a section with three battles sends BATTLE_NO 1, 2
				// and 3, each as a start followed by a finish.
				QBS.BATTLE_NO = 1 + i;

				yield return StartCoroutine(Connect(QBS));

				if (isError) yield break;



				printScreenSubText = "バトル終了";
				var QBF = new BRARIVEL.Net.ReqQuestBattleFinish();

				QBF.QUEST_CN = questInfo.CN;
				QBF.SECTION_NO = section.NO;
				QBF.BATTLE_NO = 1 + i;

				yield return StartCoroutine(Connect(QBF));

				if (isError) yield break;
			}



			printScreenSubText = "セクション終了";
			var QSF = new BRARIVEL.Net.ReqQuestSectionFinish();

			QSF.QUEST_CN = questInfo.CN;
			QSF.SECTION_NO = section.NO;

			yield return StartCoroutine(Connect(QSF));

			if (isError) yield break;
		}



		printScreenSubText = "クエスト終了";
		var QQF = new BRARIVEL.Net.ReqQuestQuestFinish();

		QQF.QUEST_CN = questInfo.CN;

		yield return StartCoroutine(Connect(QQF));

		if (isError) yield break;

		printScreenSubText = string.Empty;
	}



	IEnumerator Connect(BRARIVEL.Net.ReqBase api)
	{
		// The finish handler is attached before ConnectBy, so the result is captured even if the
		// request finishes during that call. The loop then yields one frame at a time while
		// NetworkManager.IsExec is true.
		api.OnFinishEvent += (isErr) =>
							 {
								 isError = isErr;

								 CSDebug.Log(api.ApiName() + " test finish!   isError=" + isErr);
							 };

		BRARIVEL.Net.NetworkManager.ConnectBy(api);

		while (BRARIVEL.Net.NetworkManager.IsExec) yield return null;
	}



	void OnGUI()
	{
		GUIStyle style;

		// GUI.skin's label style is one shared object changed in place, so each label sets its own
		// size and alignment right before drawing.
		style = GUI.skin.GetStyle("label");
		style.fontSize = 12;
		style.alignment = TextAnchor.UpperRight;

		// The counter sits 4 pixels from the top-right corner in a 64-pixel-wide box, and "D8"
		// pads it to eight digits, so frame 42 shows as 00000042.
		GUI.Label(new Rect(Screen.width - 64 - 4, 4, 64, 24), frameCounter.ToString("D8"));


		if (!string.IsNullOrEmpty(printScreenText))
		{
			style = GUI.skin.GetStyle("label");
			style.fontSize = 24;
			style.alignment = TextAnchor.MiddleCenter;

			GUI.Label(new Rect(64 / 2, Screen.height - 60, Screen.width - 64, 40), printScreenText);
		}


		if (!string.IsNullOrEmpty(printScreenSubText))
		{
			style = GUI.skin.GetStyle("label");
			style.fontSize = 16;
			style.alignment = TextAnchor.MiddleCenter;

			GUI.Label(new Rect(64 / 2, Screen.height - 30, Screen.width - 64, 40), printScreenSubText);
		}
	}
}
