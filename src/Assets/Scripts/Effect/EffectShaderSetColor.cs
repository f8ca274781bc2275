/*
 * Sets one color property on a list of renderers once at Awake, and fills the list from this
 * object and its children when none was assigned.
 */
using UnityEngine;

public class EffectShaderSetColor : MonoBehaviour {

	public string propertyName = "_Color";
	public Color setColor = Color.white;

	public Renderer[] renderers = new Renderer[0];


	void Awake() {
		if(renderers.Length == 0) {
			SetRenderers();
		}

		int colorId = Shader.PropertyToID(propertyName);
		foreach(Renderer r in renderers) {
			r.material.SetColor(colorId, setColor);
		}
	}

	[ContextMenu("Set Renderers")]
	void SetRenderers() {
		 renderers = transform.GetComponentsInChildren<Renderer>();
	}
}
