/*
 * Sends the same addSurfaceData and removeSurfaceData messages as LandControl to colliders tagged
 * "Foot". The message carries this object's instance id and collider, plus a surface layer and
 * type set on this component.
 */
using UnityEngine;

public class LandSurfaceTrigger : MonoBehaviour
{
	public LandControl.surfaceLayers surfaceLayer = LandControl.surfaceLayers.Base;
	public LandControl.surfaceTypes surfaceType = LandControl.surfaceTypes.Ground;

	void OnTriggerEnter (Collider enterCollider){
		if(enterCollider.CompareTag("Foot"))
			enterCollider.SendMessage("addSurfaceData", new LandControl.surfaceData(gameObject.GetInstanceID(), surfaceLayer, surfaceType, GetComponent<Collider>()), SendMessageOptions.DontRequireReceiver);
	}

	void OnTriggerExit (Collider exitCollider){
		if(exitCollider.CompareTag("Foot"))
			exitCollider.SendMessage("removeSurfaceData", new LandControl.surfaceData(gameObject.GetInstanceID(), surfaceLayer, surfaceType, GetComponent<Collider>()), SendMessageOptions.DontRequireReceiver);
	}
}
