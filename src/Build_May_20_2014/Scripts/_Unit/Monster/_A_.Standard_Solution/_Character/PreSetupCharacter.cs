/*
 * Holds inspector-assigned character setup data: part and combined renderers, bones with bind
 * poses, attack and general animation tables, head and center nodes, scale, attack speed and hit
 * sounds. Clear removes only this component, not its GameObject.
 */
using UnityEngine;

[AddComponentMenu("BlastBreaker/Pre Setup/Character")]
public class PreSetupCharacter : MonoBehaviour {

	public bool lockSetup;

	public SkinnedMeshRenderer[]	partsRenderer; // parts
	public SkinnedMeshRenderer	combineRenderer; 
	public Transform[]				bones; // bone

	public Matrix4x4[]				bindPoses;	// bind pose

	// animation
	public string[] atkAnimationName;
	public float[] atkAnimationChainTriggerTime;
	public float[] atkAnimationEfxTriggerTime;
	public string[] animationName;
	public UnitMotionCurve[] animationMontionCurve;

	public Transform nodeHead;
	public Transform nodeCenter;

	public float unitScale = 1f;
	public bool changeAtkSpeed;
	public float atkSpeed = 1f;

	public AudioClip[] sfxAttackHit;

	public void Clear(){
		Destroy(this);
	}
}
