/*
 * Holds player options: a battle animation flag, three volume levels and eighteen chat phrases.
 * They are loaded once in the constructor and each change is written straight back to local save
 * data. The volume setters and the constructor share one encoding: a loaded value near 0 is taken
 * as full volume, so the setters store a muted level as -0.1.
 */
using BRARIVEL.Net;
using UnityEngine;


public class OptionSaveData : LocalSaveData 
{
	public OptionSaveData(string url) : base(url)
	{
		Load();
		BattleAnimeFlag = GetBool("BattleAnimeFlag");
		SEVolume = (float)GetPrimitive<System.Double>("SEVolume");
		if (Mathf.Approximately(SEVolume,0f))
		{
			SEVolume = 1.0f;
		}
		BGMVolume = (float)GetPrimitive<System.Double>("BGMVolume");
		if (Mathf.Approximately(BGMVolume,0f))
		{
			BGMVolume = 1.0f;
		}
		VOVolume = (float)GetPrimitive<System.Double>("VOVolume");
		if (Mathf.Approximately(VOVolume,0f))
		{
			VOVolume = 1.0f;
		}

		// Phrases are stored flat as three kinds of six; kind i, slot j sits at index i*6+j under
		// the key Message followed by i and j. For example, kind 2, slot 3 is index 15 with key
		// Message23. An empty or missing stored phrase falls back to the built-in default.
		for (int i = 0; i < _NumChatKind; ++i)
		{
			for (int j = 0; j < _NumChatOnceKind; ++j)
			{
				int num = i * _NumChatOnceKind + j;
				// Prefixing string.Empty turns a null result into an empty string.
				string value = string.Empty + GetString("Message" + i + string.Empty + j);
				m_messgaes[num] = string.IsNullOrEmpty(value) == false ? value : m_allChatSymbolList[i][j];
			}
		}
	}

	public bool BattleAnimeFlag{ get; private set; }
	public float SEVolume { get; private set; }
	public float BGMVolume { get; private set; }
	public float VOVolume { get; private set; }

	public void SetBattleAnimeFlag(bool b)
	{
		BattleAnimeFlag = b;
		Set ("BattleAnimeFlag", BattleAnimeFlag);
		Save ();
	}

	public void SetSEVolume(float vol)
	{
		SEVolume = vol;
		// 0 is stored as -0.1 so the constructor does not read it back as full volume; a value of
		// 1 is stored, and kept in memory, as 1.5.
		if (Mathf.Approximately (SEVolume, 0.0f)) {
			SEVolume = -0.1f;
		}
		if (Mathf.Approximately (SEVolume, 1.0f)) {
			SEVolume = 1.5f;
		}
		Set ("SEVolume", SEVolume);
		Save ();
	}

	public void SetBGMVolume(float vol)
	{
		BGMVolume = vol;
		if (Mathf.Approximately (BGMVolume, 0.0f)) {
			BGMVolume = -0.1f;
		}
		if (Mathf.Approximately (BGMVolume, 1.0f)) {
			BGMVolume = 1.5f;
		}
		Set ("BGMVolume", BGMVolume);
		Save ();
	}

	public void SetVOVolume(float vol)
	{
		VOVolume = vol;
		if (Mathf.Approximately (VOVolume, 0.0f)) {
			VOVolume = -0.1f;
		}
		if (Mathf.Approximately (VOVolume, 1.0f)) {
			VOVolume = 1.5f;
		}
		Set ("VOVolume", VOVolume);
		Save ();
	}
	/// <summary>
	/// kind must be 0 to 2 and num 0 to 5 to stay inside the array; the in-memory copy and the
	/// stored key are updated together.
	/// </summary>
	public void SetMessage(int kind, int num, string mes)
	{
		m_messgaes[kind * _NumChatOnceKind + num] = mes;
		Set ("Message" + kind + string.Empty + num, mes);
		Save ();
	}

	public string GetMessgae(int kind, int num)
	{
		return m_messgaes[kind * _NumChatOnceKind + num];
	}
	
	/// <summary>
	/// Returns a new array holding the six phrases of one kind.
	/// </summary>
	public string[] GetMessgaeList(int kind)
	{
		int start = kind * _NumChatOnceKind;
		string[] result = new string[_NumChatOnceKind];
		for (int i = 0; i < _NumChatOnceKind; ++i)
		{
			result[i] = m_messgaes[start + i];
		}
		return result;
	}

	private const int _NumChatKind = 3;
	private const int _NumChatOnceKind = 6;

	private static readonly string[] m_comunicateChatSymbolList = new string[] {
		"こんにちは",
		"よろしくお願いします",
		"ありがとうございました",
		"さようなら",
		"また会いましょう",
		"助かりました",
	};
	private static readonly string[] m_battleChatSymbolList = new string[] {
		"任せろ！",
		"戦闘開始します",
		"あとを頼む",
		"がんばってください",
		"よくやった！",
		"助けて！",
	};
	private static readonly string[] m_followChatSymbolList = new string[] {
		"待機します",
		"ちょっと待ってください",
		"一緒に行きます",
		"援護します",
		"わかりました",
		"わかりません",
	};
	/// <summary>
	/// Row order sets the kind numbers: m_comunicateChatSymbolList is 0, m_battleChatSymbolList 1,
	/// m_followChatSymbolList 2.
	/// </summary>
	private static readonly string[][] m_allChatSymbolList = new string[][] {
		m_comunicateChatSymbolList,
		m_battleChatSymbolList,
		m_followChatSymbolList,
	};
	private string[] m_messgaes = new string[_NumChatKind * _NumChatOnceKind];
}
