/*
 * Builds the persistent "_System" root from the Resources prefab paths on first load and then
 * destroys itself; when a root already exists from an earlier scene it only destroys itself, so
 * the system prefabs are created once.
 */
using UnityEngine;

public class BootStrap : MonoBehaviour {

	public string[] m_asSystemPrefabPath;
	
	const string csSYSPREFAB_ROOT = "_System";
	
	void Awake()
	{
		GameObject SystemRootPrefab = GameObject.Find(csSYSPREFAB_ROOT);
		if( null == SystemRootPrefab )
		{
			// ルート作成
			GameObject SystemRoot = new GameObject( csSYSPREFAB_ROOT );
			GameObject TempObj = null;
			// システムプレハブ設定ファイルのパスから生成
			foreach( string asPath in m_asSystemPrefabPath )
			{
				TempObj = Instantiate( Resources.Load( asPath ) ) as GameObject;
				TempObj.transform.parent = SystemRoot.transform;
			}
		
			// 廃棄しない処理
			DontDestroyOnLoad ( SystemRoot );
		}
		
		Destroy( gameObject );
	}
}
