/*
 * Loads the effect definition table from a text asset and serves each row's name, type and
 * lifespan by index through static getters used by AdvFxManager. Awake makes the newest instance
 * the shared one, destroying the previous instance's object. Start then parses the table.
 */
using UnityEngine;
using System.Collections.Generic;
using Adv2;

//=============================================================================
/*!
 *	@brief	AdvFxDefineManager
 *			FXデータのマネージャクラス
 */
//=============================================================================
public class AdvFxDefineManager : MonoBehaviour
{
	public static AdvFxDefineManager SharedInstance;


	public TextAsset m_FxDefine;

	// 構造体
	public struct SFxDefine
	{
		public string	name;
		public EFxType	type;
		public EFxLifeSpan	lifeSpan;
	};

	// メンバ変数
	List<SFxDefine> m_fxList;


	// MonoBehaviour :::::::::::::::::::::::::::::::::

	void Awake()
	{
		if (SharedInstance != null) {
			Destroy(SharedInstance.gameObject);
		}
		SharedInstance = this;
	}

	void Start()
	{
		Init( m_FxDefine );
	}

	// ::::::::::::::::::::::::::::::::::::::::::::::
	private void	Init( TextAsset	asset )
	{
		m_fxList = new List<SFxDefine>();

		// Splitting on both CR and LF leaves an empty string between each CR LF pair, which the
		// length check skips.
		string[] lines = asset.text.Split(new char[] { '\n', '\r' });

		foreach (var line in lines) {
			if (line.Length <= 0)
			{
				continue;
			}

			// Fields may be separated by spaces, commas or tabs. A line such as
			// "fx_hit,eObject,eAnimEnd" gives three fields, and any extra fields are ignored.
			string[] strList = line.Split(new char[] { ' ', ',', '\t', '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);

			// 要素が指定配列より少なかったらスキップ
			if (strList.Length < 3)
			{
				continue;
			}

			// CSVから取得したデータを構造体に格納
			SFxDefine   def;
			def.name = strList[0];
			// Enum.Parse needs an exact member name and throws on an unknown one.
			def.type = (strList[1].Length > 0) ? (EFxType)System.Enum.Parse(typeof(EFxType), strList[1]) : EFxType.eObject;
			def.lifeSpan = (strList[2].Length > 0) ? (EFxLifeSpan)System.Enum.Parse(typeof(EFxLifeSpan), strList[2]) : EFxLifeSpan.eInfinity;

			m_fxList.Add(def);
		}
	}

	// 名前の取得
	static public string GetFxNameByIndex( int idx )
	{
		// With no shared instance, or an index past the table, each getter returns its default
		// value.
		if (SharedInstance != null && idx < SharedInstance.m_fxList.Count) {
			return SharedInstance.m_fxList[idx].name;
		}

		return string.Empty;
	}

	// タイプの取得
	static public EFxType GetFxTypeByIndex( int idx )
	{
		if (SharedInstance != null && idx < SharedInstance.m_fxList.Count) {
			return SharedInstance.m_fxList[idx].type;
		}

		return EFxType.eObject;
	}

	// ライフスパンの取得
	static public EFxLifeSpan GetFxLifeSpanByIndex( int idx )
	{
		if (SharedInstance != null && idx < SharedInstance.m_fxList.Count) {
			return SharedInstance.m_fxList[idx].lifeSpan;
		}

		return EFxLifeSpan.eInfinity;
	}
}
