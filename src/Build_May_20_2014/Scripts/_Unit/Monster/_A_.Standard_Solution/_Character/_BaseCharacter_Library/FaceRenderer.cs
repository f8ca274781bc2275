/*
 * Switches a face renderer's shader between opaque and transparent versions by polling the
 * material's alpha every 0.05 seconds in a coroutine started from Start. Calling setUnlitMode pins
 * the unlit shader instead and ends that polling.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("BlastBreaker/Unit/Character/Face Renderer")]
public class FaceRenderer : MonoBehaviour {
	
	private bool unlitMode;
	
	// Class: RenderModes
	public enum renderModes {
		Opaque,
		Transparent,
	}
	
	// Variable: Internal
	private renderModes renderMode;
	public Shader shaderOpaque;
	public Shader shaderTransparent;
	public Shader shaderUnlit;
	
	// Variable: Setup
	private bool autoStart = true;
	private Renderer render;
	
	// Function: Start
	void Start() {
		render = GetComponent<Renderer>();
		
		if( autoStart ) {
			StartCoroutine(updateRenderer());
		}
	}
	
	// Function: Process
	IEnumerator updateRenderer() {
		while( true ) {
			yield return new WaitForSeconds(0.05f);
			
			if( !unlitMode ) {
				
				float alpha = render.material.GetFloat(GameManager.shaPropId_Alpha);
				
				// Alpha at or above 0.995 counts as opaque, so 0.996 selects shaderOpaque and 0.99
				// selects shaderTransparent. The shader is reassigned only when the mode changes,
				// and renderMode starts at Opaque, so the opaque shader is first assigned only
				// after a transparent phase.
				if( alpha >= 0.995f ) {
					if( renderMode != renderModes.Opaque ) {
						renderMode = renderModes.Opaque;
						render.material.shader = shaderOpaque;
					}
				} else {
					if( renderMode != renderModes.Transparent ) {
						renderMode = renderModes.Transparent;
						render.material.shader = shaderTransparent;
					}
				}
			}
		}
	}
	
	public void setUnlitMode() {
		this.unlitMode = true;
		this.GetComponent<Renderer>().material.shader = this.shaderUnlit;
		
		// Clearing autoStart keeps Start from launching the loop if this runs first;
		// StopAllCoroutines ends a loop that is already running.
		autoStart = false;
		StopAllCoroutines();
	}
	
}
