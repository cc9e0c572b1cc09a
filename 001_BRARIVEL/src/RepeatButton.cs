/*
 * On press, sends startFunctionName to target once. While the press is held, it sends
 * repeatFunctionName again every interval seconds.
 */
using UnityEngine;

public class RepeatButton : MonoBehaviour {
	public GameObject target;
	public string startFunctionName;
	public string repeatFunctionName;
	public float interval = 0.25f;
	private float mNextClick = 0f;
	private bool mIsPressed = false;

	void OnDisable() {
		mIsPressed = false;
	}

	void OnPress(bool isPressed) {
		mIsPressed = isPressed;
		// Real time ignores Time.timeScale. The first repeat fires one interval after the press.
		mNextClick = Time.realtimeSinceStartup + interval;

		if ( isPressed && !string.IsNullOrEmpty(startFunctionName) ) {
			target.SendMessage ( startFunctionName );
		}
	}

	void Update() {
		if ( mIsPressed && Time.realtimeSinceStartup > mNextClick ) {
			mNextClick = Time.realtimeSinceStartup + interval;
			if ( !string.IsNullOrEmpty(repeatFunctionName) ) {
				target.SendMessage ( repeatFunctionName );
			}
		}
	}
}
