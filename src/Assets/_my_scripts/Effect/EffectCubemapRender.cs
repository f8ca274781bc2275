/*
 * Renders this object's surroundings into a cube render texture and gives it to the object's own
 * material under cubemapPropertyName. A hidden, disabled camera and the texture are created on
 * first use. The camera is moved to this object before each render. Both are destroyed on disable
 * and rebuilt on the next update.
 */
using UnityEngine;

public class EffectCubemapRender : MonoBehaviour {

	private Camera customCamera;
	private RenderTexture renderTex;
	public string cubemapPropertyName = "_Cube";
	public int cubemapSize = 256;
	public bool renderOneFacePerFrame;
	private Renderer ren;

	void Start()
	{
		ren=GetComponent<Renderer>();

		// 63 has all six face bits set, so every face is drawn once at start.
		updateCubemap (63);
	}
	
	void LateUpdate ()
	{
		if(renderOneFacePerFrame)
		{
			// Faces cycle by frame number: frame 14 gives face 2 and mask 4, so a full refresh
			// takes six frames.
			int faceToRender = Time.frameCount % 6;
			int faceMask = 1 << faceToRender;
			updateCubemap(faceMask);
		}
		else
		{
			updateCubemap(63);
		}
	}
	
	private void updateCubemap(int faceMask)
	{
		if(!customCamera)
		{
			GameObject go = new GameObject("CubemapCamera", typeof(Camera));
			go.hideFlags = HideFlags.HideAndDontSave;
			go.transform.position = transform.position;
			go.transform.rotation = Quaternion.identity;
			customCamera = go.GetComponent<Camera>();
			customCamera.clearFlags = CameraClearFlags.SolidColor;
			customCamera.backgroundColor = Color.black;
			customCamera.nearClipPlane = 0.01f;
			customCamera.farClipPlane = 4;
			// Kept disabled so it draws only through RenderToCubemap.
			customCamera.enabled = false;
		}
		if(!renderTex)
		{
			renderTex = new RenderTexture(cubemapSize, cubemapSize, 16);
			renderTex.isCubemap = true;
			renderTex.hideFlags = HideFlags.HideAndDontSave;
			ren.material.SetTexture(cubemapPropertyName, renderTex);
		}

		customCamera.transform.position = transform.position;
		customCamera.RenderToCubemap(renderTex, faceMask);
	}

	private void OnDisable() 
	{
		DestroyImmediate(customCamera);
		DestroyImmediate(renderTex);
	}
	
} // Class
