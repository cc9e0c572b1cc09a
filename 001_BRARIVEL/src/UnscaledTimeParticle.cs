/*
 * When time is almost paused, steps this object's particle system by unscaled real time.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour {
 
 	#region UnityMethods
	void Update () 
    {
        if (Time.timeScale < 0.01f)
        {
            GetComponent<ParticleSystem>().Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
	#endregion
}
