// Stand-in for the MsgPack BoxingPacker: real MessagePack decoding (arrays object[], maps Dictionary<object, object>, strings and binaries byte[]).
using System;
using System.Buffers;
using System.Collections.Generic;
using MessagePack;

namespace MsgPack
{
	public class BoxingPacker
	{
		public object Unpack(byte[] buf)
		{
			MessagePackReader r = new MessagePackReader(new ReadOnlySequence<byte>(buf));
			return Read(ref r);
		}

		static object Read(ref MessagePackReader r)
		{
			switch (r.NextMessagePackType)
			{
				case MessagePackType.Nil: r.ReadNil(); return null;
				case MessagePackType.Boolean: return r.ReadBoolean();
				case MessagePackType.Integer: return r.NextCode == MessagePackCode.UInt64 ? r.ReadUInt64() : (object)r.ReadInt64();
				case MessagePackType.Float: return r.NextCode == MessagePackCode.Float32 ? r.ReadSingle() : (object)r.ReadDouble();
				case MessagePackType.String: return r.ReadStringSequence()?.ToArray();
				case MessagePackType.Binary: return r.ReadBytes()?.ToArray();
				case MessagePackType.Array:
					object[] a = new object[r.ReadArrayHeader()];
					for (int i = 0; i < a.Length; i++) a[i] = Read(ref r);
					return a;
				case MessagePackType.Map:
					int n = r.ReadMapHeader();
					Dictionary<object, object> m = new Dictionary<object, object>(n);
					for (int i = 0; i < n; i++)
					{
						object k = Read(ref r);
						m[k] = Read(ref r);
					}
					return m;
				default: throw new FormatException("Unsupported MessagePack type " + r.NextMessagePackType);
			}
		}
	}
}
