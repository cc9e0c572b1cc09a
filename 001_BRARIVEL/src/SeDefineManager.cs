/*
 * Loads a table from a text asset that maps integer sound-effect keys to names. The newest
 * instance is kept in a static field, and an older instance's object is destroyed, so GetSeName
 * works from anywhere.
 */
using UnityEngine;
using System.Collections.Generic;

public class SeDefineManager : MonoBehaviour {

	public static SeDefineManager SharedInstance;
	public TextAsset m_SeDefine;

	private Dictionary<int,string> m_SeList;

	void Awake(){
		if( null != SharedInstance ){
			GameObject.Destroy( SharedInstance.gameObject );
		}
		SharedInstance = this;
		Init( m_SeDefine.text );
	}

	// Use this for initialization
	void Start () {
	}

	void Init(string scr){
		m_SeList = new Dictionary<int,string>();
		string[] str = scr.Split( new char[]{'\n', '\r'} );
		
		foreach( string line in str ) {
			char[] ch = new char[]{' ', ',', '\t', '\n', '\r'};
			// Each non-blank line must be an integer and then a name, separated by spaces, commas
			// or tabs. For example, "12, se_click" maps 12 to "se_click", and a repeated key keeps
			// its last line.
			string[] strArray = line.Split( ch, System.StringSplitOptions.RemoveEmptyEntries );
			if(strArray.Length == 0) {
				continue;
			}
			
			int iKey = int.Parse( strArray[0] );
			m_SeList[iKey] = strArray[1];
		}
	}

	public static string GetSeName(int key){
		if( null == SharedInstance ){
			return string.Empty;
		}
		if( !SharedInstance.m_SeList.ContainsKey(key) ){
			return string.Empty;
		}
		return SharedInstance.m_SeList[key];
	}
}
