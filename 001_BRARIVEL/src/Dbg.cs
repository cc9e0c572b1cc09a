/*
 * Filters tagged log calls through a global switch and a per-tag table, then prefixes the text
 * with the bracketed tag name; Debug here resolves to the project's global Debug class, so output
 * needs _CS_ENABLE_CONSOLE_LOG_.
 */
using UnityEngine;


public class Dbg
{
	public static bool m_bEnableLog  = true;
	/// <summary>
	/// Indexed by the tag's integer value; six entries.
	/// </summary>
	public static bool[] m_abLogEnableList = { true, true, true, true, true,true, };
	
	public static string GetTag( EDbgTag tag )
	{
		string strTagName;
		strTagName = tag.ToString();
		return strTagName.Substring(1); // 先頭に"e"を付けているのでそれを飛ばす
	}
	
	public static void Log( EDbgTag tag, string text )
	{
		if( !m_bEnableLog )						return;
		if( !m_abLogEnableList[(int)tag] )      return;
	}
	
	public static void LogWarning( EDbgTag tag, string text )
	{
		if( !m_bEnableLog )						return;
		if( !m_abLogEnableList[(int)tag] )      return;

		Debug.LogWarning( "[" + Dbg.GetTag(tag) + "]" + text );
	}
	
	public static void LogError( EDbgTag tag, string text )
	{
		if( !m_bEnableLog )						return;

		Debug.LogError( "[" + Dbg.GetTag(tag) + "]" + text );
	}
	/// <summary>
	/// Reports only when expression is zero, assert-style, and ignores the per-tag table.
	/// </summary>
	public static void LogError( EDbgTag tag, string text, int expression  )
	{
		if( !m_bEnableLog )						return;
		
		if( 0 == expression )
		{
			Debug.LogError( "[" + Dbg.GetTag(tag) + "]" + text );
		}
	}
}
