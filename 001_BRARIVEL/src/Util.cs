/*
 * Static helpers for lenient parsing, enum lookup by name, struct and byte-array marshaling,
 * Japanese numeral formatting and stripping of bracketed markup tags. The parsing and lookup
 * helpers return the given default instead of throwing on bad text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

public static class Util
{
	// 文字列を数値に変換(失敗時は既定値)
	public static int GetIntToString( this string data, int iDefault = 0 )
	{
		// Null, empty or non-numeric text such as "12a" returns iDefault, and so does a value
		// outside the int range.
		int result;
		if( !int.TryParse( data, out result ) )
			result = iDefault;
		return result;
	}

	// 文字列を小数に変換(失敗時は既定値)
	public static float GetFloat( string data, float org = 0f )
	{
		// Parsing follows the current culture, so which decimal separator is accepted depends on
		// the device settings.
		float result;
		if( !float.TryParse( data, out result ) )
			result = org;
		return result;
	}

	// 名前から列挙値を取得(見つからなければ既定値)
	public static T GetEnum<T>( string name, T defaultVal )
	{
		T result = defaultVal;
		string[] names = Enum.GetNames( typeof(T) );
		Array values = Enum.GetValues( typeof(T) );
		// Matching is exact and case-sensitive. Enum.GetNames and Enum.GetValues list members in
		// the same order, so index i pairs a name with its value.
		for( int i = 0; i < names.Length; i++ )
		{
			if( names[ i ] == name )
			{
				result = (T)values.GetValue( i );
				break;
			}
		}
		return result;
	}

	// 構造体をバイト配列に変換
	public static byte[] StructureToBytes( object obj, int size )
	{
		byte[] bytes = new byte[ size ];
		// The array is pinned so the marshaler can write into it through a raw pointer; size must
		// cover the marshaled size of obj.
		GCHandle handle = GCHandle.Alloc( bytes, GCHandleType.Pinned );
		try
		{
			Marshal.StructureToPtr( obj, handle.AddrOfPinnedObject(), false );
		}
		finally
		{
			handle.Free();
		}
		return bytes;
	}

	// バイト配列を構造体に変換
	public static object BytesToStructure( byte[] bytes, int offset, int size, Type structType )
	{
		// Copies size bytes starting at offset into unmanaged memory and reads the struct from
		// there; the finally block frees that memory even after the return.
		IntPtr ptr = Marshal.AllocHGlobal( size );
		try
		{
			Marshal.Copy( bytes, offset, ptr, size );
			return Marshal.PtrToStructure( ptr, structType );
		}
		finally
		{
			if( ptr != IntPtr.Zero )
				Marshal.FreeHGlobal( ptr );
		}
	}

	// 数値を漢数字に変換
	public static string NumberToKanji( int number )
	{
		// Zero returns a full-width digit; negative numbers skip the loop and return an empty
		// string.
		if( number == 0 )
			return "０";

		string[] smallUnits = { string.Empty, "十", "百", "千" };
		string[] largeUnits = { string.Empty, "万", "億", "兆", "京" };
		string[] digits = { string.Empty, "一", "二", "三", "四", "五", "六", "七", "八", "九" };

		string result = string.Empty;
		int position = 0;
		// Works from the lowest digit up: 12345 builds 五, 四十五, 三百四十五, 二千三百四十五, then adds 万 and 一
		// to give 一万二千三百四十五, while 10 gives just 十.
		while( number > 0 )
		{
			int smallIndex = position % 4;
			int digit = number % 10;

			// 4桁ごとに大きな単位を付ける
			if( smallIndex == 0 && number % 10000 > 0 )
				result = largeUnits[ position / 4 ] + result;

			// 十・百・千の前の「一」は付けない
			if( smallIndex != 0 && digit == 1 )
				result = smallUnits[ smallIndex ] + result;
			else if( digit != 0 )
				result = digits[ digit ] + smallUnits[ smallIndex ] + result;

			position++;
			number /= 10;
		}
		return result;
	}

	// BBCodeを取り除く
	public static string RemoveBBCode( string orig )
	{
		// Null or empty input is returned unchanged.
		string text = orig;
		if( !string.IsNullOrEmpty( text ) )
		{
			text = Regex.Replace( text, "\\[b\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[/b\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[i\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[/i\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[u\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[/u\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[s\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[/s\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[sub\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[/sub\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[sup\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[/sup\\]", string.Empty, RegexOptions.IgnoreCase );
			// The lazy match stops at the first closing bracket, so only the opening url tag is
			// removed and the link text stays.
			text = Regex.Replace( text, "\\[url=.*?\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[/url\\]", string.Empty, RegexOptions.IgnoreCase );
			// Also strips six-hex-digit colour tags such as [ff0000] and the [-] closing tag, so
			// "[ff0000]Hi[-]" becomes "Hi".
			text = Regex.Replace( text, "\\[[0-9a-f]{6}\\]", string.Empty, RegexOptions.IgnoreCase );
			text = Regex.Replace( text, "\\[\\-\\]", string.Empty, RegexOptions.IgnoreCase );
		}
		return text;
	}
}
