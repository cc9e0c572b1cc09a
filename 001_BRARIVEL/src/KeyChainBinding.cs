/*
 * Stores strings in PlayerPrefs encrypted with the key passed to Init. SetItem turns the text into
 * UTF-8 bytes, encrypts them with CSEncryptHelper and saves them as Base64; GetItem reverses those
 * steps. While the key is null, every call returns null or false.
 */
using UnityEngine;
using System;
using BradeRel.Unity.IO;

/// <summary>
/// アイテムを暗号化してPlayerPrefsに保存する
/// </summary>
public static class KeyChainBinding
{
  private static string desKey;
  private static bool bInit = false;

  public static void Init(string _path, string _desKey)
  {
    // Only the first Init call takes effect, so any later key is ignored; _path is not used.
    if (bInit) { return; }
    bInit = true;
    desKey = _desKey;
  }

  // 指定したkeyのアイテムを取得する
  public static string GetItem(string key)
  {
    if (null == desKey) { return null; }
    if (!PlayerPrefs.HasKey(key)) { return null; }
    string str = PlayerPrefs.GetString(key);
    if (string.IsNullOrEmpty(str)) { return null; }
    byte[] decriptData = CSEncryptHelper.DecryptData( desKey, Convert.FromBase64String(str) );
    return System.Text.Encoding.UTF8.GetString(decriptData);
  }
  
  // 指定したkeyにアイテムをセットする
  public static bool SetItem(string key, string item)
  {
    if (null == desKey) { return false; }
    byte[] enc = CSEncryptHelper.EncryptData(desKey, System.Text.Encoding.UTF8.GetBytes(item));
    PlayerPrefs.SetString(key, Convert.ToBase64String(enc));
    // Each write is flushed to storage at once rather than waiting for the application to quit.
    PlayerPrefs.Save();

    return true;
  }

  // 指定したkeyのアイテムを削除する
  public static bool DeleteItem(string key)
  {
    if (null == desKey) { return false; }
    if (!PlayerPrefs.HasKey(key)) { return false; }
    PlayerPrefs.DeleteKey(key);
    PlayerPrefs.Save();
    
    return true;
  }
}
