// Stand-in for UnityEngine's BoneWeight (engine stand-in; no Unity here).
namespace UnityEngine
{
    // Up to four bones and their weights for one skinned vertex.
    public struct BoneWeight
    {
        public int boneIndex0;
        public int boneIndex1;
        public int boneIndex2;
        public int boneIndex3;
        public float weight0;
        public float weight1;
        public float weight2;
        public float weight3;
    }
}
