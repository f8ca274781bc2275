/*
 * Marks a collider as land and reports it to feet. When a collider tagged "Foot" enters or leaves
 * this trigger, it is sent addSurfaceData or removeSurfaceData. The message carries this object's
 * instance id, surface layer, surface type and collider. DontRequireReceiver keeps the message
 * silent when nothing on the foot handles it.
 */
using UnityEngine;

public class LandControl : MonoBehaviour
{
	public enum LandTypes{Static,Dynamic};
	public LandTypes landType = LandTypes.Static;

	public enum surfaceLayers{Base, Overlay};
	public surfaceLayers surfaceLayer = surfaceLayers.Base;

	public enum surfaceTypes{Ground, Stone, Water, Snow, Solid};
	public surfaceTypes surfaceType = surfaceTypes.Ground;

	public bool isFloat;
	public bool passableFloor;
	public bool passableBottom;

	void Start (){
	}

	void OnTriggerEnter (Collider enterCollider){
		if(enterCollider.CompareTag("Foot"))
			enterCollider.SendMessage("addSurfaceData", new surfaceData(gameObject.GetInstanceID(), surfaceLayer, surfaceType, GetComponent<Collider>()), SendMessageOptions.DontRequireReceiver);
	}

	void OnTriggerExit (Collider exitCollider){
		if(exitCollider.CompareTag("Foot"))
			exitCollider.SendMessage("removeSurfaceData", new surfaceData(gameObject.GetInstanceID(), surfaceLayer, surfaceType, GetComponent<Collider>()), SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A new surfaceData is built for each enter and each exit, so the two messages share no
	/// object. The id from GetInstanceID is what ties an exit to its enter.
	/// </summary>
	public class surfaceData
	{
		public int id=-1;
		public surfaceLayers surfaceLayer;
		public surfaceTypes surfaceType; 
		public Collider SurfaceCollider;

		public surfaceData(int newId, surfaceLayers newSurfaceLayer, surfaceTypes newSurfaceType, Collider nSurfaceCollider)
		{
			id = newId;
			surfaceLayer = newSurfaceLayer;
			surfaceType = newSurfaceType;
			SurfaceCollider = nSurfaceCollider;
		}
	}
}
