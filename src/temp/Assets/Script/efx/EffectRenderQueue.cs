/*
 * Sets the render queue once at Start; using .material gives this object its own material
 * instance.
 */
using UnityEngine;

public class EffectRenderQueue : MonoBehaviour {

	public int renderQueueOrder = 1000;

	// Use this for initialization
	void Start () {

		if( GetComponent<Renderer>() != null )
		{
			GetComponent<Renderer>().material.renderQueue = renderQueueOrder;
		}
	}
}
