/*
 * Parses the LevelDefine text asset into key/value strings in Start and serves them through the
 * static GetInt. Each Awake destroys the previous instance's GameObject and takes its place, and
 * GetInt returns 0 when there is no instance or no such key.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// レベル関連定数クラス.
/// </summary>
public class LevelDefineManager : MonoBehaviour
{
	public static LevelDefineManager		SharedInstance;
		
	public TextAsset						LevelDefine;

	private Dictionary<string, string>		m_levelList;

	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake()
	{
		if (SharedInstance != null)
		{
			Destroy(SharedInstance.gameObject);
		}

		SharedInstance = this;
	}

	/// <summary>
	/// スタート.
	/// </summary>
	void Start()
	{
		Init ( LevelDefine.text );
	}

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name="scr"></param>
	private void Init( string scr )
	{
		// レベル設定値をインポート
		m_levelList = new Dictionary<string, string>();
		string[] record = scr.Split(new char[]{'\n', '\r'});
		foreach (var row in record)
		{
			char[] spliter = new char[]{' ', ',', '\t', '\n', '\r'};
			// Splitting on spaces, commas and tabs turns "MaxLv, 99" into key MaxLv with value
			// "99". Rows under two tokens are skipped, extra tokens are ignored, and later
			// duplicates overwrite earlier ones.
			string[] parame = row.Split(spliter, System.StringSplitOptions.RemoveEmptyEntries);
			if( 2 > parame.Length )	{ continue; }

			m_levelList[ parame[0] ] = parame[1];
		}
	}

	/// <summary>
	/// 整数アクセッサ.
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public static int GetInt( string key )
	{
		if (null == SharedInstance)							{ return 0; }
		if( false == SharedInstance.m_levelList.ContainsKey ( key ) )		{ return 0; }
		
		// int.Parse throws when the stored value is not an integer.
		return int.Parse (SharedInstance.m_levelList [key]);
	}
}
