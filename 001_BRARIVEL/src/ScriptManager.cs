/*
 * The first Instance access creates a GameObject carrying this component, and later accesses
 * return that component.
 */
using UnityEngine;

// 全体で使用する静的な呼び出しの集積場所
public class ScriptManager : MonoBehaviour {
	public ScriptManager()
	{
	}

	private static ScriptManager sInstance = null;

	public static ScriptManager Instance {
		get {
			if ( null == sInstance) {
				GameObject go = new GameObject();
				sInstance = go.AddComponent<ScriptManager>();
			}
			
			return ScriptManager.sInstance;
		}
	}
}
