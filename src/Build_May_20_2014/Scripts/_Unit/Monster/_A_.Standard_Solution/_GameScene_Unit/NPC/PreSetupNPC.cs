/*
 * Holds NPC setup: renderers, materials, hidden relax and talk animation counts, their durations,
 * a look-at-player flag and a no-model flag.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Pre Setup/NPC")]
public class PreSetupNPC : MonoBehaviour {

	public Renderer[] Renderer;
	public Material[] Material;
	
	[HideInInspector]public int RelaxAnimCount = 1;
	[HideInInspector]public int TalkAnimCount = 1;

	public float RelaxTime = 5;
	public float TalkTime = 5;

	public bool lookAtPlayer = true;
	public bool noneModelNPC;
}
