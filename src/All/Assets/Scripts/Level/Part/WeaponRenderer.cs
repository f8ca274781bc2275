/*
 * setUnlitMode swaps this renderer's material shader to shaderUnlit and records the mode.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Unit/Character/Weapon Renderer")]
public class WeaponRenderer : MonoBehaviour
{
	private bool unlitMode;
	public Shader shaderOpaque;
	public Shader shaderUnlit;

	public void setUnlitMode(){
		unlitMode = true;
		GetComponent<Renderer>().material.shader = shaderUnlit;
	}
}
