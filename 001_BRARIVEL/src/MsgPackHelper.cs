/*
 * Turns MessagePack bytes into IMsgPack models: Unpack yields the boxed top-level array, and each
 * Parse overload creates a model and hands it that array.
 */
using System;

using MsgPack;



public class MsgPackHelper
{
	public static object[] Unpack( byte[] data )
	{
		var packer = new BoxingPacker();

		var obj = (object[])packer.Unpack(data);

		return(obj);
	}

	public static IMsgPack Parse(byte[] data, Type type)
	{
		var objs = Unpack(data);

		var t = (IMsgPack)Activator.CreateInstance(type);

		t.Parse(objs);
		return (t);
	}

	public static T Parse<T>(byte[] data) where T : IMsgPack, new()
	{
		var objs = Unpack(data);

		var t = new T();

		t.Parse(objs);
		return (t);
	}

	/// <summary>
	/// Each element must itself be an object array holding one row. The result keeps the same
	/// length and order, and an empty input gives an empty array.
	/// </summary>
	public static T[] ParseArrayList<T>(object[] objs) where T : IMsgPack, new()
	{
		var t = new T[objs.Length];

		for (var i = 0; i < objs.Length; i++)
		{
			t[i] = new T();
			t[i].Parse((object[])objs[i]);
		}

		return (t);
	}

	public static T[] ParseToPrimitiveArray<T>(object[] objs) where T : struct, IComparable, IFormattable, IConvertible
	{
		var t = new T[objs.Length];

		for (var i = 0; i < t.Length; i++)
		{
			t[i] = (T)Convert.ChangeType(objs[i], typeof(T));
		}

		return (t);
	}
}
