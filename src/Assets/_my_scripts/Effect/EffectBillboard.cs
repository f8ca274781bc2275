using UnityEngine;

/// <summary>
/// Turns the object's forward toward the camera each Update, as EffectHorizontalBillboard
/// does but on every axis. The camera is Camera.main, or the one given by setCustomCamera
/// (the avatar preview camera in the costume stage).
/// </summary>
public class EffectBillboard : MonoBehaviour 
{
	private Camera customCamera;

	public void setCustomCamera(Camera newCamera)
	{
		customCamera = newCamera;
	}

	// Update is called once per frame
	void Update () 
	{
		faceCamera(transform, customCamera);
	}

	public static void faceCamera(Transform target, Camera customCamera)
	{
		Camera viewCamera = (customCamera != null) ? customCamera : Camera.main;
		if(viewCamera == null)
			return;

		Vector3 camDelta = viewCamera.transform.position - target.position;
		if(camDelta != Vector3.zero)
		{
			target.rotation = Quaternion.LookRotation(camDelta.normalized, viewCamera.transform.up);
		}
	}
}
