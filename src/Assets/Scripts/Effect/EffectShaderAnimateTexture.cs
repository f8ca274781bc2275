/*
 * Cycles a renderer's texture property through textureFrame, one frame per physics step, so
 * playback speed follows the fixed timestep rather than the frame rate.
 */
using UnityEngine;

public class EffectShaderAnimateTexture : MonoBehaviour {
	
	public string propertyName = "_MainTex";
	private int propertyNameId;
	public Texture2D[] textureFrame;
	private int currentFrame = 0;
	private Renderer ren;
	
	// Use this for initialization
	void Start () {
		ren = GetComponent<Renderer>();
		propertyNameId = Shader.PropertyToID(propertyName);
	}
	
	void FixedUpdate () {
		ren.material.SetTexture(propertyNameId, textureFrame[currentFrame]);
		currentFrame ++;
		// Wraps after the last frame; with three textures the order is 0, 1, 2, 0.
		if(currentFrame > textureFrame.Length-1) {
			currentFrame = 0;
		}
	}
}
