/*
 * Loads one parameter table from a zlib-compressed MessagePack resource at construction and keeps
 * the parsed model for typed retrieval.
 */
using System;
using UnityEngine;
using Ionic.Zlib;


public class ParamFile
{
	private readonly ParamName m_fileNo;
	private          Type      m_Type;

	private IMsgPack m_data;

	public ParamFile( ParamName fileNo, Type type )
	{
		m_fileNo = fileNo;
		m_Type = type;

		Load();
	}

	public T GetData<T>() where T : IMsgPack
	{
		return (T)m_data;
	}

	public void Load()
	{
		// The resource path is "_Params/" plus the enum member's name, and a missing asset leaves
		// m_data null.
		var data = Resources.Load("_Params/" + m_fileNo, typeof (TextAsset)) as TextAsset;

		if (data != null)
		{
			m_data = Parse(data.bytes, m_Type);
		}
	}

	/// <summary>
	/// Any failure, including a null type passed in from ParamManager, is caught and yields a null
	/// model.
	/// </summary>
	private IMsgPack Parse(byte[] data, Type type)
	{
		try
		{
			//圧縮ファイルを解凍
			data = ZlibStream.UncompressBuffer(data);
			//解凍後データのunpack
			object[] objs = MsgPackHelper.Unpack(data);
			//型を指定してデータ解析
			var m = (IMsgPack)Activator.CreateInstance(type);

			m.Parse(objs);
			return (m);
		}
		catch (Exception)
		{
			return (null);
		}
	}
}
