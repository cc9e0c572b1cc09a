using UnityEngine;

public class Twitter
{
	public Twitter()
	{
	}

	/// <summary>
	/// Twitterへの投稿
	/// </summary>
	/// <param name="message">投稿するメッセージ</param>
	public static void Tweet(string message)
	{
		// URLのエスケープ
		message = WWW.EscapeURL(message);

		// URL構築
		string url = "https://twitter.com/intent/tweet?text=" + message;

		// URLを開く
		Application.OpenURL(url);
	}
}
