/*
 * Holds a shader and shader tag set as component fields.
 */
using UnityEngine;

 
public class CameraRenderShader : MonoBehaviour
{
	public Shader shader;
	public string shaderTag;

	void Start ()
	{
			 
	}
}
