using System.Collections.Generic;

/// <summary>
/// ステージ開放情報
/// </summary>
public class OpenStageInfo
{
	/// <summary>
	/// すべてのエリアで解放されたステージ情報
	/// </summary>
	List<int> m_openStageList = new List<int>();

	/// <summary>
	/// ステージ情報リスト
	/// </summary>
	public List<int> OpenList { get { return m_openStageList; } }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{

	}

	/// <summary>
	/// Add and Contains do not touch the list, so Count stays 0 and Contains always returns false.
	/// </summary>
	public void Add( int stage )
	{
		
	}

	public bool Contains( int stage )
	{
		return false;
	}

	public int Count()
	{
		return m_openStageList.Count;
	}
}
