using UnityEngine;

/// <summary>
/// プラグインインターフェイス
/// </summary>
public static class PasteBoardPlugin {
  private static AndroidJavaObject _pbObj;
  /// <summary>
  /// The Java object is made on first access and reused for every later call.
  /// </summary>
  private static AndroidJavaObject pbObj {
    get {
      if(_pbObj==null) {
        _pbObj = new AndroidJavaObject("jp.co.meldavel.pasteboardplugin.PasteBoardPlugin");
      }
      return _pbObj;
    }
  }

  /// <summary>
  /// 文字列をセット
  /// </summary>
  /// <param name="str">セットしたいクリップボード文字列</param>
  /// <returns>成功したか</returns>
  public static bool Set(string str) {
    return pbObj.CallStatic<bool>("Set", str);
  }

  /// <summary>
  /// 文字列セットが完了したか
  /// </summary>
  /// <returns></returns>
  public static bool IsSetFinished() {
    // Set only returns whether the call succeeded. This flag is read separately from the Java
    // side.
    return pbObj.GetStatic<bool>("isSetFinished");
  }

  /// <summary>
  /// クリップボードから文字列を取得命令
  /// </summary>
  public static void Get() {
    // This only starts the read. Poll IsGetFinished until it is true, then take the text with
    // GetClip.
    pbObj.CallStatic("Get");
  }

  /// <summary>
  /// 文字列取得が完了したか
  /// </summary>
  /// <returns></returns>
  public static bool IsGetFinished() {
    return pbObj.GetStatic<bool>("isGetFinished");
  }

  /// <summary>
  /// クリップボードから取得した文字列、取得完了した場合このメソッドで取り出して下さい
  /// </summary>
  /// <returns>クリップボード文字列</returns>
  public static string GetClip() {
    // Reads a static Java field, so it holds whatever the last finished Get stored.
    return pbObj.GetStatic<string>("strGetClip");
  }

  /// <summary>
  /// 画像をクリップボードにセット
  /// </summary>
  /// <param name="path">画像のあるパス</param>
  /// <returns>成功したか</returns>
  public static string SetImage(string path) {
    // Android 未サポート
    return string.Empty;
  }
}
