/*
 * Holds per-equipment setup values set in the inspector: the body part, base and effect textures,
 * three shading values, and an optional shared prefab target.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Pre Setup/Equipment")]
public class PreSetupEquipment : MonoBehaviour {

	public DataBaseCharacter.parts part;

	public Texture2D textureBase;
	public Texture2D textureEffect;

	public float Emission = 1f;
	public float Shininess = 0.25f;
	public float SpecularPower = 4f;

	public bool sharedPrefab;
	public GameObject sharedPrefabTarget;
}
