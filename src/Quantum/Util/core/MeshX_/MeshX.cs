/*
 * Holds the data for merging skinned meshes: each MCBInstance carries one part's mesh arrays,
 * transform matrices, renderer and bone weights, and an MCBProduct receives the merged arrays and
 * triangles.
 */
using UnityEngine;

/// <summary>
/// 网格工具类，蒙皮网格合并（ChaCustom 分帧合并各部件网格）
/// </summary>
public class MeshX
{
    /// <summary>
    /// 合并来源：一个部件网格的数据与其变换
    /// </summary>
    public class MCBInstance
    {
        public int vertexCount;
        public int triangleCount;
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector4[] tangents;
        public Vector2[] uv;
        public int[] triangles0;
        public Matrix4x4 transform;
        public Matrix4x4 inverseTranspose;
        public SkinnedMeshRenderer renderer;
        public BoneWeight[] boneWeights;
        // 每个顶点的四个骨骼索引 {boneIndex0, boneIndex1, boneIndex2, boneIndex3}
        public int[][] BoneWeightIndex;

        /// <summary>
        /// 设置骨骼权重，并记录每个顶点的骨骼索引
        /// </summary>
        public void SetBoneWeights(BoneWeight[] newBoneWeights)
        {
            boneWeights = newBoneWeights;
            // There is one row per bone weight, so rows line up with vertices only as far as the
            // weights array does, and a null array throws here.
            BoneWeightIndex = new int[newBoneWeights.Length][];
            for (int v = 0; v < newBoneWeights.Length; v++)
            {
                // Only the four indices are copied, in slot order, and the weights themselves stay
                // in boneWeights.
                BoneWeightIndex[v] = new int[]
                {
                    newBoneWeights[v].boneIndex0,
                    newBoneWeights[v].boneIndex1,
                    newBoneWeights[v].boneIndex2,
                    newBoneWeights[v].boneIndex3
                };
            }
        }
    }

    /// <summary>
    /// 合并结果
    /// </summary>
    public class MCBProduct
    {
        public Vector3[] vertices;
        public Vector3[] normals;
        public Vector4[] tangents;
        public Vector2[] uv;
        public BoneWeight[] boneWeights;
        public int[] triangles;
    }
}
