using System.Collections.Generic;
using BRARIVEL;
using BRARIVEL.Net.Master;

/// <summary>
/// 開発条件データ
/// </summary>
public class DevelopConditionData : WeaponData
{
	/// <summary>
	/// Filled by callers through PreconditionList; the list itself is never swapped out.
	/// </summary>
	private List<int> m_preconditionList = new List<int>();

	/// <summary>
	/// コンストラクター
	/// </summary>
	public DevelopConditionData(MstWeapon.List item) :
		base(item)
	{
	}

	/// <summary>
	/// 武器名を取得します.
	/// </summary>
	/// <value>武器名.</value>
	public string ConditionName { get; set; }

	/// <summary>
	/// 開発条件です.
	/// </summary>
	/// <value>開発条件.</value>
	public string Condition { get; set; }

	/// <summary>
	/// 開発済みならtrue.
	/// </summary>
	/// <value><c>true</c> if is developed; otherwise, <c>false</c>.</value>
	public bool IsDeveloped { get; set; }

	/// <summary>
	/// 開発必要な武器リスト.
	/// </summary>
	/// <value>開発コード.</value>
	public List<int> PreconditionList
	{
		get
		{
			return this.m_preconditionList;
		}
	}
}
