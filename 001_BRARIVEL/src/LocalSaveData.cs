/*
 * Keeps a string-keyed dictionary of settings that is saved as JSON in a 3DES-encrypted file. Call
 * Load before reading and Save after setting. Getters return 0, false, null or a default when a
 * key is missing. Set(object) stores a value as a JSON string, and Get<T> maps it back with
 * LitJson.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class LocalSaveData
{
    protected Dictionary<string, object> Data;
    protected string saveFilePath;
    
    public LocalSaveData(string filePath)
    {
        saveFilePath = filePath;
        Data = new Dictionary<string, object>();
    }

    public void Load()
    {
        char[] str = BRARIVEL.FileUtility.ReadFromJsonFileWith3DES(this.saveFilePath, false);
        // If the read returns null, Data keeps whatever it held before.
        if (str != null)
        {
            Data = (Dictionary<string, object>)MiniJSON.Json.Deserialize(new string(str));
        }
        
        if (Data == null)
        {
            Data = new Dictionary<string, object>();
        }
    }

    public void Save()
    {
        BRARIVEL.FileUtility.WriteToJsonFileWith3DES(MiniJSON.Json.Serialize(Data).ToCharArray(), this.saveFilePath, false);
    }

    public int GetInt(string key)
    {
        if (Data.ContainsKey(key))
        {
            if(Data[key] is int)    return (int)Data[key];
            // Set stores an int, but numbers parsed back by Load are unboxed as long here.
            return Convert.ToInt32((long)Data[key]);
        }
        return 0;
    }

    public bool GetBool(string key)
    {
        if (Data.ContainsKey(key))
        {
            // Convert.ToBoolean accepts bool, numeric values (nonzero gives true) and
            // "True"/"False" strings.
            return Convert.ToBoolean(Data[key]);
        }
        return false;
    }

    public string GetString(string key)
    {
        if (Data.ContainsKey(key))
        {
            return (string)Data[key];
        }
        return null;
    }

    public T GetPrimitive<T>(string key) where T : new()
    {
        if (Data.ContainsKey(key))
        {
            // An unboxing cast, so the stored object must be exactly of type T.
            return (T)Data[key];
        }
        return new T();
    }

    public T Get<T>(string key)
    {
        if (Data.ContainsKey(key))
        {
            // データ形式は何かと試行錯誤が必要です
            // JSONを文字列にエンコードしておけば復元対象は単一フィールドにすることができると思います
            return JsonMapper.ToObject<T>((string)Data[key]);
        }
        return default(T);
    }

    public void Set(string key, int data)
    {
        Data[key] = data;
    }

    public void Set(string key, string data)
    {
        Data[key] = data;
    }

    public void Set(string key, float data)
    {
        Data[key] = data;
    }

    // 最終手段 (Listとか?)
    public void Set(string key, object data)
    {
        Data[key] = MiniJSON.Json.Serialize(data);
    }
}
