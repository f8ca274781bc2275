/*
 * Returns the inspector-assigned effect object for a LandControl surface type; a field left empty
 * gives no object.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Effect/Surface Loader")]
public class EffectSurfaceLoader : MonoBehaviour
{
	public GameObject efxGround;
	public GameObject efxStone;
	public GameObject efxWater;
	public GameObject efxSnow;
	public GameObject efxSolid;
	
	public GameObject getObject(LandControl.surfaceTypes surfaceType){
		switch (surfaceType){
			case LandControl.surfaceTypes.Ground: 
				return efxGround;
			case LandControl.surfaceTypes.Stone: 
				return efxStone;
			case LandControl.surfaceTypes.Water: 
				return efxWater;
			case LandControl.surfaceTypes.Snow: 
				return efxSnow;
			case LandControl.surfaceTypes.Solid: 
				return efxSolid;
			// Any other surface value falls back to the ground effect.
			default: return efxGround;
				
		}
	}
}
