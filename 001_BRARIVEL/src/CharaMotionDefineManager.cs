/*
 * Holds the motion names read line by line from a text asset and serves them by index through
 * static getters. A newly woken instance destroys the previous one and takes its place. The list
 * is built in Start, so the getters only see it after that.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharaMotionDefineManager : MonoBehaviour
{
	public static CharaMotionDefineManager	SharedInstance;

	public TextAsset	m_MotionDefine;

	List<string>		m_motionNameList;

	void Awake()
	{
		if(SharedInstance != null)
		{
			Destroy( SharedInstance.gameObject );
		}
		SharedInstance = this;
	}

	void Start()
	{
		Init( m_MotionDefine );
	}

	void Init( TextAsset asset )
	{
		m_motionNameList = new List<string>();
		// Splitting on both CR and LF leaves empty entries for CRLF text, which the length check
		// drops; a line of only spaces passes and is kept as an empty string after Trim.
		string[] motions = asset.text.Split( '\n', '\r' );
		foreach( string motion in motions )
		{
			if( motion.Length > 0 )
			{
				m_motionNameList.Add( motion.Trim() );
			}
		}
	}

	public static string GetMotionNameByIndex( int idx )
	{
		// An index past the end, or a missing instance, gives an empty string.
		if( SharedInstance != null && idx < SharedInstance.m_motionNameList.Count )
		{
			return SharedInstance.m_motionNameList[ idx ];
		}
		return string.Empty;
	}

	public static List<string> GetMotionNameList()
	{
		if( SharedInstance != null )
		{
			// Returns the live list, so changes made by the caller affect every later lookup.
			return SharedInstance.m_motionNameList;
		}
		return null;
	}
}
