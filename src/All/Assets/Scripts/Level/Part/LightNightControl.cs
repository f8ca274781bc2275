/*
 * Each fixed step, the renderer's visibility follows the static enable flag shared by all
 * instances. While enabled, power is written to the material property named by propertyName, whose
 * id is looked up once in Start.
 */
using UnityEngine;

public class LightNightControl : MonoBehaviour
{
	public static bool enable;
	public static float power;

	public string propertyName = "_Alpha";
	private int propertyNameId;
	private Renderer render;

	void Start (){
		render = GetComponent<Renderer>();
		if(render == null) enabled = false;
		propertyNameId = Shader.PropertyToID(propertyName);
	}

	void FixedUpdate (){
		if(enable)
		{
			if(!render.enabled) render.enabled = true;
			render.material.SetFloat(propertyNameId, power);
		}
		else
		{
			if( render.enabled) render.enabled = false;
		}
	}
}
