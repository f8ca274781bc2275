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
		Camera viewCamera = (customCamera != null) ? customCamera : Camera.main;
		if(viewCamera == null)
			return;

		Vector3 camDelta = viewCamera.transform.position - transform.position;
		if(camDelta != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(camDelta.normalized, viewCamera.transform.up);
		}
	}
}
