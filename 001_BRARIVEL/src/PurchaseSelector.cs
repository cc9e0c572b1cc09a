/*
 * Keeps one GameObject alive across scene loads and adds IABEventListener to it. Later duplicates
 * destroy themselves.
 */
using UnityEngine;

public class PurchaseSelector : MonoBehaviour {
	static GameObject instance = null;

	void Awake () {
		if (instance!=null)
		{
			Destroy(gameObject);
			return;
		}

		instance = gameObject;

		gameObject.AddComponent<IABEventListener>();

		DontDestroyOnLoad(gameObject);
	}
}
