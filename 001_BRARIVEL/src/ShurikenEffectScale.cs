/*
 * Each LateUpdate, scales the particle start size by the object's world x scale. When Restart is
 * set, it also clears, pre-simulates five seconds, and plays.
 */
using UnityEngine;

[AddComponentMenu("NGUI/CS/ShurikenEffectScale")]
public class ShurikenEffectScale : MonoBehaviour {
	[SerializeField] public ParticleSystem particle = null;
	[SerializeField] public float startSize;

	public bool Restart = true;
	
	void Awake() {
		if( particle == null ) {
			particle = gameObject.GetComponent<ParticleSystem>();
		}
		if( startSize == 0 ) {
			// A zero startSize is derived once as 320 times the system's own start size.
			startSize = 320.0f*particle.startSize;
		}
	}
	
	void LateUpdate() {
		if( particle == null ) {
			return;
		}
		particle.startSize = startSize * transform.lossyScale.x;
		if (Restart) {
			particle.Clear();
			particle.Simulate(5.0f);
			particle.Play();
			Restart = false;
		}
	}
}
