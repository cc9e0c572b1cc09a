/*
 * Shares content to Facebook from Unity. Feed and UploadImage each spawn a throwaway GameObject
 * with an FBObject, hand it the result callback and start a coroutine. That coroutine initializes
 * the SDK, logs in, makes sure publish_actions is granted, posts, reports through the callback and
 * then destroys its own GameObject. The nested coroutines pass their boolean outcome as their last
 * yielded value, which the caller reads from Current after waiting on them. SendMessenger and
 * IsExistsMessenger instead call the Android activity through JNI to hand text to the Messenger
 * app, with no callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BRARIVEL
{
	public class Facebook
	{
		[DllImport("__Internal")]
		private static extern void _FB_CallMessageDialog(string linkUrl);
		[DllImport("__Internal")]
		private static extern bool _FB_CanMessageDialog();

		/// <summary>
		/// Android package name used both to test whether Messenger is installed and to target the
		/// share intent at it.
		/// </summary>
		private static readonly string packageName = "com.facebook.orca";

		/// <summary>
		/// Webダイアログを使ったフィード
		/// </summary>
		/// <param name="linkUrl">URL</param>
		public static void Feed(string linkUrl, Action<bool> callback)
		{
			// Each call gets its own FBObject, so separate posts keep separate callbacks, and the
			// object destroys itself after reporting, so nothing here needs to hold or clean it
			// up.
			FBObject fbObj = new GameObject("FBObject").AddComponent<FBObject>();
			fbObj.Initialize(callback);
			fbObj.Feed(linkUrl);
		}

		/// <summary>
		/// 画像の投稿
		/// </summary>
		/// <param name="imageUri">画像のURI</param>
		public static void UploadImage(string caption, string imageUri, Action<bool> callback)
		{
			FBObject fbObj = new GameObject("FBObject").AddComponent<FBObject>();
			fbObj.Initialize(callback);
			fbObj.UploadImage(caption, imageUri);
		}

		/// <summary>
		/// Messengerを使った送信
		/// </summary>
		/// <param name="linkUrl">渡すテキスト</param>
		public static void SendMessenger(string linkUrl)
		{
			// Returns without any notice when Messenger is missing, so callers that need to know
			// should check IsExistsMessenger themselves.
			if (!IsExistsMessenger())
			{
				return;
			}

			// The nested using blocks release each JNI reference once the intent has been started.
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject objActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.intent.action.SEND"))
					{
						// setPackage routes the SEND intent straight to the Messenger package
						// instead of a system chooser; the extras carry the text plus a protocol
						// version and this app's Facebook id under Messenger's own extra keys.
						intentObject.Call<AndroidJavaObject>("setPackage", packageName);
						intentObject.Call<AndroidJavaObject>("setType", "text/plain");
						intentObject.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", linkUrl);
						intentObject.Call<AndroidJavaObject>("putExtra", "com.facebook.orca.extra.PROTOCOL_VERSION", 20150314);
						intentObject.Call<AndroidJavaObject>("putExtra", "com.facebook.orca.extra.APPLICATION_ID", ClientDefine.FacebookAppId);
						objActivity.Call("startActivity", intentObject);
					}
				}
			}
		}

		/// <summary>
		/// Messengerが入っているかの判定
		/// </summary>
		/// <returns>入っている場合はtrue</returns>
		public static bool IsExistsMessenger()
		{
			using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject objActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					using (AndroidJavaObject objPackageManager = objActivity.Call<AndroidJavaObject>("getPackageManager"))
					{
						try
						{
							// getPackageInfo throws on the Java side when the package is absent,
							// which arrives here as AndroidJavaException, so any such exception
							// counts as not installed.
							objPackageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);
						}
						catch (AndroidJavaException)
						{
							return false;
						}
					}
				}
			}
			return true;
		}
	}// end class
}// end namespace


/// <summary>
/// FB通信用クラス
/// </summary>
public class FBObject : MonoBehaviour
{
	/// <summary>
	/// Set by Initialize and called once at the end of a post with true only if login, permission
	/// check and post all succeeded; when null the outcome is dropped.
	/// </summary>
	private Action<bool> m_callback;	// コールバック

	public FBObject()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="callback">結果をもらうためのコールバック</param>
	public void Initialize(Action<bool> callback)
	{
		this.m_callback = callback;
	}

	/// <summary>
	/// Webダイアログを使ったフィード
	/// </summary>
	/// <param name="linkUrl">URL</param>
	public void Feed(string linkUrl)
	{
		StartCoroutine(_Feed(linkUrl));
	}

	/// <summary>
	/// 画像の投稿
	/// </summary>
	/// <param name="imageUri">画像のURI</param>
	public void UploadImage(string caption, string imageUri)
	{
		StartCoroutine(_UploadImage(caption, imageUri));
	}

	/// <summary>
	/// Webダイアログを使ったフィード
	/// </summary>
	/// <param name="linkUrl">URL</param>
	/// <param name="ogpUrl">投稿に使用する画像URL</param>
	private IEnumerator _Feed(string linkUrl, string ogpUrl = "http://share.example/fb/icon.png")
	{
		// Stays false on every early failure, so a failed login or permission check still reaches
		// the callback and the cleanup below.
		bool ret = false;

		IEnumerator co = LoginProc();
		yield return StartCoroutine(co);
		// Once yield return StartCoroutine(co) resumes, the nested coroutine has finished and
		// Current holds its last yielded value, which every exit path of LoginProc makes a bool.
		if ((bool)co.Current)
		{
			bool bFinished = false;

			FB.Feed(
				string.Empty,
				linkUrl,
				string.Empty,
				string.Empty,
				string.Empty,
				ogpUrl,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				null,
				delegate (FBResult result)
				{
					bFinished = true;
					ret = result.Error == null;
				});

			// FB.Feed answers only through its delegate; polling once per frame keeps the
			// coroutine waiting until the dialog has closed, whatever its outcome.
			while (!bFinished)
			{
				yield return null;
			}
		}

		// コールバックの呼び出し
		if (m_callback != null)
		{
			m_callback(ret);
		}

		// Runs on every path, success or failure, ending this one-shot helper after the callback
		// has been called.
		Destroy(gameObject);
	}

	/// <summary>
	/// 画像を投稿
	/// </summary>
	/// <param name="imageUri">画像URI</param>
	private IEnumerator _UploadImage(string caption, string imageUri)
	{
		bool ret = false;

		IEnumerator co = LoginProc();
		yield return StartCoroutine(co);
		if ((bool)co.Current)
		{
			bool bFinished = false;

			WWWForm data = new WWWForm();
			// The image is read synchronously from a local path; a missing or unreadable file is
			// reported as failure through the callback.
			byte[] imageBytes = null;
			try
			{
				imageBytes = System.IO.File.ReadAllBytes(imageUri);
			}
			catch (Exception)
			{
				// Marking finished here lets the wait loop below exit at once with ret still
				// false, since no API call will be made.
				bFinished = true;
			}

			if (imageBytes != null)
			{
				data.AddBinaryData("image", imageBytes);
				data.AddField("caption", caption);

				// Posts the image bytes and caption as a form to the user's photos; ret is
				// assigned before bFinished, so it is final when the loop below exits.
				FB.API("me/photos", Facebook.HttpMethod.POST,
					delegate (FBResult result)
					{
						ret = result.Error == null;
						bFinished = true;
					}, data);
			}

			while (!bFinished)
			{
				yield return null;
			}
		}

		// コールバックの呼び出し
		if (m_callback != null)
		{
			m_callback(ret);
		}

		Destroy(gameObject);
	}

	private IEnumerator LoginProc()
	{
		// FBの初期化待ち
		if (FB.IsInitialized == false)
		{
			yield return StartCoroutine(FBInit());

			// FBInit only waits for the init callback without checking it, so success is checked
			// again here and a failed init yields false.
			if (FB.IsInitialized == false)
			{
				yield return false;
				yield break;
			}
		}

		// アプリ起動のログ登録
		FB.ActivateApp();

		// ログインしていない場合はログインする
		if (FB.IsLoggedIn == false)
		{
			yield return StartCoroutine(FBLogin());

			// FBLogin ignores the login result, so the logged-in state is rechecked and a
			// cancelled login ends with false.
			if (FB.IsLoggedIn == false)
			{
				yield return false;
				yield break;
			}
		}

		// The first login asks only for public_profile; posting needs publish_actions, which
		// CheckWritePermission verifies or requests, and its bool becomes this coroutine's result.
		IEnumerator co = CheckWritePermission();
		yield return StartCoroutine(co);
		if ((bool)co.Current == false)
		{
			yield return false;
			yield break;
		}

		yield return true;
	}

	//--------------------------------------------------------
	// FB 各通信手続き
	//--------------------------------------------------------
	/// <summary>
	/// FBの初期化
	/// </summary>
	private IEnumerator FBInit()
	{
		bool bFinished = false;
		// bFinished is captured by the delegate, so the loop below sees the change made when the
		// SDK calls back.
		FB.Init(delegate ()
		{
			bFinished = true;
		}, ClientDefine.FacebookAppId, true, true, true, false, true, null, null);

		while (!bFinished)
		{
			yield return null;
		}
	}

	/// <summary>
	/// FBログイン
	/// </summary>
	private IEnumerator FBLogin()
	{
		bool bFinished = false;
		FB.Login("public_profile", delegate (FBResult result)
		{
			bFinished = true;
		});

		while (!bFinished)
		{
			yield return null;
		}
	}

	/// <summary>
	/// 権限チェック
	/// </summary>
	private IEnumerator CheckWritePermission()
	{
		bool bFinished = false;
		string resultText = string.Empty;
		// Fetches the current token's permission list; on an error resultText stays empty and the
		// method yields false below.
		FB.API("/me/permissions", Facebook.HttpMethod.GET,
			delegate (FBResult result)
			{
				bFinished = true;
				if (result.Error == null)
				{
					resultText = result.Text;
				}
			}, new Dictionary<string, string>() { { "access_token", FB.AccessToken } });

		while (!bFinished)
		{
			yield return null;
		}

		if (string.IsNullOrEmpty(resultText))
		{
			yield return false;
			yield break;
		}

		Dictionary<string, object> parameters = Facebook.MiniJSON.Json.Deserialize(resultText) as Dictionary<string, object>;
		if (parameters == null)
		{
			yield return false;
			yield break;
		}

		if (parameters.ContainsKey("data") == false)
		{
			yield return false;
			yield break;
		}

		{
			// Each entry is expected to be an object holding permission and status; entries for
			// other permissions or without a status are skipped, while an entry that is not an
			// object ends the check with false.
			IList list = parameters["data"] as IList;
			foreach (var i in list)
			{
				Dictionary<string, object> data = i as Dictionary<string, object>;
				if (data == null)
				{
					yield return false;
					yield break;
				}

				if (data.ContainsKey("permission") == false)
				{
					continue;
				}

				if (data["permission"].ToString() != "publish_actions")
				{
					continue;
				}

				if (data.ContainsKey("status") == false)
				{
					continue;
				}

				// Any other status, such as declined, falls through, so the loop ends without a
				// result and a publish login is requested below.
				if (data["status"].ToString() == "granted")
				{
					yield return true;
					yield break;
				}
			}
		}

		bFinished = false;
		bool bError = false;

		// Asks the user for publish_actions; an error or a logged-out state afterwards sets
		// bError, so the method yields false.
		FB.Login("publish_actions", delegate (FBResult result)
		{
			bFinished = true;

			if (result.Error != null || FB.IsLoggedIn == false)
			{
				bError = true;
			}
		});

		while (!bFinished)
		{
			yield return null;
		}

		// This final bool is what LoginProc reads from Current.
		yield return !bError;
	}
}
