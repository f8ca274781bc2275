using UnityEngine;

/// <summary>
/// Turns the object's forward toward the camera each LateUpdate (after its parents have moved),
/// as EffectHorizontalBillboard does but on every axis. The camera is Camera.main, or the one given by setCustomCamera
/// (the avatar preview camera in the costume stage).
/// </summary>
public class EffectBillboardLateUpdate : MonoBehaviour 
{
	private Camera customCamera;

	public void setCustomCamera(Camera newCamera)
	{
		customCamera = newCamera;
	}

	// LateUpdate is called once per frame, after every Update
	void LateUpdate () 
	{
		EffectBillboard.faceCamera(transform, customCamera);
	}
}
