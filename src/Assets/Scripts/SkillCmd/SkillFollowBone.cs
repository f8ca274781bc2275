/*
 * Keeps this object pinned to a named bone of the skill owner's unit, copying the bone's world
 * position and rotation on every fixed step.
 */
using UnityEngine;

public class SkillFollowBone : MonoBehaviour
{
    public SkillControl Root;
    public string BoneName;
    int boneID = -1;
    Transform Bone;

	private void FixedUpdate () 
    {
        // The bone is looked up once, as soon as the owner director exists. Until then boneID
        // stays -1 and the object is not moved.
        if (boneID == -1 && Root.tempInfo != null && Root.tempInfo.OwnerDirector != null)
        {
            boneID = Root.tempInfo.OwnerDirector.unitBonesHash[BoneName];
            Bone = Root.tempInfo.OwnerDirector.unitBones[boneID].transform;
        }

        if (Bone != null)
        {
            transform.position = Bone.transform.position;
            transform.rotation = Bone.transform.rotation;
        }
	}
}
