/*
 * Lets a headgear renderer be switched to its unlit shader through setUnlitMode, which also sets
 * the unlitMode flag.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Unit/Character/Headgear Renderer")]
public class HeadgearRenderer : MonoBehaviour {

	private bool unlitMode;
	
	public Shader shaderOpaque;
	public Shader shaderUnlit;

	public void setUnlitMode() {
		this.unlitMode = true;
		this.GetComponent<Renderer>().material.shader = this.shaderUnlit;
	}
}
