/*
 * Makes this object's Camera render into a new RenderTexture sized to its UITexture, with a 24-bit
 * depth buffer, and shows that texture on the UITexture.
 */
using UnityEngine;

public class RenderCamera : MonoBehaviour {
	RenderTexture m_renderTexture;

	// Use this for initialization
	void Awake () {
		Camera camera = GetComponent<Camera>();
		UITexture rawImage = GetComponent<UITexture>();
		m_renderTexture = new RenderTexture( rawImage.width, rawImage.height , 24 );
		camera.targetTexture = m_renderTexture;
		rawImage.mainTexture = m_renderTexture;
	}
}
