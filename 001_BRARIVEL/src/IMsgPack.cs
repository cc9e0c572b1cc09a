/// <summary>
/// A record filled from an unpacked MessagePack array, field by field in its column order.
/// </summary>
public interface IMsgPack
{
	void Parse(object[] obj);
}
