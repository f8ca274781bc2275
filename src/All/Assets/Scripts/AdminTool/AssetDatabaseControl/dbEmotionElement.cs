/*
 * Asset describing one emotion: animation mode, pre and loop clips, optional face texture swap,
 * effect object, weapon attachment and camera facing.
 */
using UnityEngine;

public class dbEmotionElement : ScriptableObject {
	public Emotion.Types type;
	public bool changeFace;
	public Texture faceTexture;
	public ChaCustom.weaponAttachTypes weaponAttachType;
	public GameObject efxObj;
	public Emotion.Modes animationMode;
	public AnimationClip preAnimation;
	public AnimationClip loopAnimation;
	public bool faceToCamera;
}
