// Stand-in for UnityEngine's Mesh and MeshFilter (engine stand-in; no Unity here): vertex data and triangles held as set (arrays copied in and out, as Unity does); RecalculateBounds is real.

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] verticesValue = new Vector3[0];
        Vector3[] normalsValue = new Vector3[0];
        Vector4[] tangentsValue = new Vector4[0];
        Vector2[] uvValue = new Vector2[0];
        BoneWeight[] boneWeightsValue = new BoneWeight[0];
        Matrix4x4[] bindposesValue = new Matrix4x4[0];
        int[][] submeshes = { new int[0] };
        internal MeshFilter owner;

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])verticesValue.Clone(); }
            set { verticesValue = Copy(value); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])normalsValue.Clone(); }
            set { normalsValue = Copy(value); }
        }

        public Vector4[] tangents
        {
            get { return (Vector4[])tangentsValue.Clone(); }
            set { tangentsValue = Copy(value); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvValue.Clone(); }
            set { uvValue = Copy(value); }
        }

        public BoneWeight[] boneWeights
        {
            get { return (BoneWeight[])boneWeightsValue.Clone(); }
            set { boneWeightsValue = Copy(value); }
        }

        public Matrix4x4[] bindposes
        {
            get { return (Matrix4x4[])bindposesValue.Clone(); }
            set { bindposesValue = Copy(value); }
        }

        public int vertexCount
        {
            get { return verticesValue.Length; }
        }

        // All submeshes' indices one after another; setting them leaves one submesh.
        public int[] triangles
        {
            get
            {
                int count = 0;
                foreach (int[] s in submeshes)
                {
                    count += s.Length;
                }
                int[] all = new int[count];
                int at = 0;
                foreach (int[] s in submeshes)
                {
                    s.CopyTo(all, at);
                    at += s.Length;
                }
                return all;
            }
            // Unity recalculates the bounding volume when a triangle array is assigned. This stub
            // does not, so bounds keeps its last value until RecalculateBounds runs or bounds is
            // set.
            set { submeshes = new int[][] { Copy(value) }; }
        }

        public int subMeshCount
        {
            get { return submeshes.Length; }
            set
            {
                int[][] resized = new int[Mathf.Max(1, value)][];
                for (int i = 0; i < resized.Length; i++)
                {
                    resized[i] = i < submeshes.Length ? submeshes[i] : new int[0];
                }
                submeshes = resized;
            }
        }

        public int[] GetTriangles(int submesh)
        {
            if (submesh < 0 || submesh >= submeshes.Length)
            {
                Debug.LogError("Failed getting triangles. Submesh index is out of bounds.");
                return new int[0];
            }
            return (int[])submeshes[submesh].Clone();
        }

        /// <summary>
        /// Unity's SetTriangles recalculates bounds by default. This stub only stores a copy of the
        /// indices, so bounds is left unchanged.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= submeshes.Length)
            {
                Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
                return;
            }
            int[][] copy = (int[][])submeshes.Clone();
            copy[submesh] = Copy(triangles);
            submeshes = copy;
        }

        public void RecalculateBounds()
        {
            if (verticesValue.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(verticesValue[0], Vector3.zero);
            foreach (Vector3 v in verticesValue)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }

        public void Clear()
        {
            verticesValue = new Vector3[0];
            normalsValue = new Vector3[0];
            tangentsValue = new Vector4[0];
            uvValue = new Vector2[0];
            boneWeightsValue = new BoneWeight[0];
            submeshes = new int[][] { new int[0] };
            bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        static T[] Copy<T>(T[] value)
        {
            return value == null ? new T[0] : (T[])value.Clone();
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh sharedMeshValue;

        public Mesh sharedMesh
        {
            get { return sharedMeshValue; }
            set { sharedMeshValue = value; }
        }

        // As Unity: the first read makes this filter its own copy of the shared mesh (or a new mesh).
        public Mesh mesh
        {
            get
            {
                if (sharedMeshValue == null)
                {
                    sharedMeshValue = new Mesh();
                    sharedMeshValue.owner = this;
                }
                else if (sharedMeshValue.owner != this)
                {
                    Mesh copy = new Mesh();
                    copy.name = sharedMeshValue.name + " Instance";
                    copy.vertices = sharedMeshValue.vertices;
                    copy.normals = sharedMeshValue.normals;
                    copy.tangents = sharedMeshValue.tangents;
                    copy.uv = sharedMeshValue.uv;
                    copy.boneWeights = sharedMeshValue.boneWeights;
                    copy.bindposes = sharedMeshValue.bindposes;
                    copy.subMeshCount = sharedMeshValue.subMeshCount;
                    for (int i = 0; i < copy.subMeshCount; i++)
                    {
                        copy.SetTriangles(sharedMeshValue.GetTriangles(i), i);
                    }
                    copy.bounds = sharedMeshValue.bounds;
                    copy.owner = this;
                    sharedMeshValue = copy;
                }
                return sharedMeshValue;
            }
            set { sharedMeshValue = value; }
        }
    }
}
