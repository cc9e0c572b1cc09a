/*
 * Static wrapper that runs Resources.LoadAsync on the registered instance's coroutine and passes
 * the asset, or null if nothing exists at path, to an optional callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ResourcesManager : MonoBehaviour {
	public static ResourcesManager SharedInstance = null;
	void Awake() {
		SharedInstance = this;
	}

	public static void LoadAsync( string path, Action<UnityEngine.Object> didEnd = null ) {
		// Needs an instance to have run Awake first.
		SharedInstance.StartCoroutine(SharedInstance.LoadAsyncEX(path,didEnd));
	}

	private IEnumerator LoadAsyncEX( string path, Action<UnityEngine.Object> didEnd ) {
		ResourceRequest req = Resources.LoadAsync(path);
		yield return req;
		if( didEnd != null ) didEnd(req.asset);
	}
}
