using UnityEngine;

/// <summary>
/// 
/// Line
/// http://developers.line.me/ja/line_plugin/send_message_v2/
/// 
/// </summary>
public static class Line
{
  /// <summary>
  /// テキスト送信
  /// </summary>
  /// <param name="text"></param>
  public static void SendText(string text)
  {
    // The text is URL-escaped so spaces and ampersands stay inside one value.
    Application.OpenURL("http://line.me/R/msg/text/?" + WWW.EscapeURL(text));
  }

  /// <summary>
  /// 画像送信
  /// </summary>
  /// <param name="path"></param>
  public static void SendImage(string path)
  {
    Application.OpenURL("http://line.me/R/msg/image/" + path);
  }
}
