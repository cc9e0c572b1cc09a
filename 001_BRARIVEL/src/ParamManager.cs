using System;
using System.Collections.Generic;

public class ParamManager
{
	private readonly Dictionary<ParamName, ParamFile> m_dataTable = new Dictionary<ParamName, ParamFile>();

	private readonly Dictionary<ParamName, Type> m_typeTable = new Dictionary<ParamName, Type>();

	private static readonly string PARAM_NAMESPACE = "BRARIVEL.Net.";



	/// <summary>
	/// Each ParamName must match a class name in BRARIVEL.Net; an unmatched name gives a null type.
	/// </summary>
	public ParamManager()
	{
		foreach (ParamName e in Enum.GetValues(typeof(ParamName)))
		{
			//リフレクションによる型情報の作成
			var t = Type.GetType(PARAM_NAMESPACE + e);

			m_dataTable[e] = new ParamFile(e, t);
			m_typeTable[e] = t;
		}
	}

	/// <summary>
	/// Linear search by type; returns default, null here, when no param file uses T.
	/// </summary>
	public T GetParam<T>() where T : IMsgPack
	{
		var t = typeof(T);

		foreach (var e in m_typeTable.Keys)
		{
			if (t == m_typeTable[e])
			{
				return (m_dataTable[e].GetData<T>());
			}
		}

		return (default(T));
	}

	public Dictionary<ParamName, ParamFile> ParamFileTable
	{
		get
		{
			return (m_dataTable);
		}
	}
}
