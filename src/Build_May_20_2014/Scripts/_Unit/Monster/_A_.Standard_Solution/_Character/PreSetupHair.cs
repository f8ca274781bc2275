/*
 * Points the hairstyle setup at its skinned renderer and hair bone controls, with a lock flag.
 */
using UnityEngine;
/**
 * Hairstyle
 */
[AddComponentMenu("BlastBreaker/Pre Setup/Hair")]
public class PreSetupHair : MonoBehaviour {
	public bool lockSetup;
		
	public SkinnedMeshRenderer hairRenderer; // select renderer 
	public HairBoneControl[] hairControl; // Control Node
}
