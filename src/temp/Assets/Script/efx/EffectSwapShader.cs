/*
 * Each physics step, reads a float material property and switches to shaderOpaque when it is at
 * least 1 and to shaderTransparent when it is below 1. The shader changes only when this state
 * changes.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Effect/Swap Shader")]
public class EffectSwapShader : MonoBehaviour {
	public string shaderFloatProperty = "_Alpha";
	private int shaderFloatPropertyId;
	public Shader shaderOpaque;
	public Shader shaderTransparent;
	private bool shaderPropertyAvailable;
	/// <summary>
	/// -1 means no shader has been set yet, so the first step always assigns one of the two.
	/// </summary>
	private int shaderState = -1;
	
	private Renderer ren;

	// Use this for initialization
	void Start () {
		ren = GetComponent<Renderer>();
		// If the property is missing at Start, FixedUpdate never swaps shaders.
		shaderPropertyAvailable = ren.material.HasProperty(shaderFloatProperty);
		if( !shaderPropertyAvailable ){
			DebugX.LogWarning("Shader Property Not Available.");
		}
		
		shaderFloatPropertyId = Shader.PropertyToID( shaderFloatProperty );
	}
	
	void FixedUpdate () {
		if( shaderPropertyAvailable )
		{
			float alpha = ren.material.GetFloat(shaderFloatPropertyId);
			if( alpha >= 1.0f){
				if( shaderState != 1 )
				{
					shaderState = 1;
					ren.material.shader = shaderOpaque;
				}
			}
			else if( alpha < 1.0f && shaderState != 0){
				shaderState = 0;
				ren.material.shader = shaderTransparent;
			}
		}
	}
}
