/*
 * On each primary mouse-button press, moves itself to the matching world point through the
 * UISystem camera and replays Particle together with its children.
 */
using UnityEngine;

public class TapWaveControl : MonoBehaviour {

	public Camera UISystem;
	public ParticleSystem Particle;
	public static TapWaveControl SharedInstance;

	void Awake(){
		SharedInstance = this;
	}
	void OnDestroy(){
		SharedInstance = null;
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			PlayEffect();
		}

	}

	void PlayEffect() {
		this.transform.position = UISystem.ScreenToWorldPoint(Input.mousePosition);
		Particle.Play (true);
	}
}
