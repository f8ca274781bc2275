/*
 * While timeScale is 0, steps the target particles forward by real frame time.
 */
using UnityEngine;

public class ParticleUnscaledTime : MonoBehaviour {

public ParticleSystem target;

	void Update() {
		if ( Time.timeScale == 0.0f )
		{
			target.Simulate( Time.unscaledDeltaTime, true, false );
		}
	}
}
