/*
 * Turns the object about the vertical axis to face the main camera, using positions passed through
 * VectorX.ClampYtoZero. With relativeNode set, it is also placed relativeOffset units from
 * relativeNode toward the camera while keeping its own height.
 */
using UnityEngine;

public class EffectHorizontalBillboard : MonoBehaviour 
{
	public Transform relativeNode;
	private bool relativeToTransform;
	public float relativeOffset;

	// Use this for initialization
	void Start () 
	{
		// Checked only once, so setting relativeNode after Start has no effect.
		relativeToTransform=relativeNode!=null;
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		Vector3 mainPos=VectorX.ClampYtoZero(Camera.main.transform.position);

		if(relativeToTransform)
		{
			Vector3 relCamDelta=mainPos-VectorX.ClampYtoZero(relativeNode.position);
			
			Vector3 relCamDir=relCamDelta.normalized;
			transform.rotation=Quaternion.LookRotation(relCamDir, Vector3.up);
			
			Vector3 relativePos=relativeNode.position+relCamDir*relativeOffset; 
			transform.position=new Vector3(relativePos.x, transform.position.y,relativePos.z);
		}else{
			Vector3 relCamDir = (mainPos - VectorX.ClampYtoZero(transform.position)).normalized;
			transform.rotation = Quaternion.LookRotation(relCamDir, Vector3.up);
		}
	}
}
