// Stand-in for UnityEngine's Renderer, MeshRenderer, SkinnedMeshRenderer, TrailRenderer and LineRenderer (engine stand-in; no Unity here): nothing is drawn; what is set is read back.
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}

namespace UnityEngine
{
    public enum SkinQuality
    {
        Auto = 0,
        Bone1 = 1,
        Bone2 = 2,
        Bone4 = 4
    }

    /// <summary>
    /// Only the single-material members are here; Unity's Renderer also has materials,
    /// sharedMaterials and bounds.
    /// </summary>
    public class Renderer : Component
    {
        Material sharedMaterialValue;

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return sharedMaterialValue; }
            set { sharedMaterialValue = value; }
        }

        // As Unity: the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (sharedMaterialValue != null && sharedMaterialValue.owner != this)
                {
                    Material copy = new Material(sharedMaterialValue);
                    copy.name = sharedMaterialValue.name + " (Instance)";
                    copy.owner = this;
                    sharedMaterialValue = copy;
                }
                return sharedMaterialValue;
            }
            set { sharedMaterialValue = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// An empty body: Unity's TrailRenderer also has members of its own, such as time and its
    /// widths, which are missing here.
    /// </summary>
    public class TrailRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public SkinQuality quality { get; set; }
        public bool updateWhenOffscreen { get; set; }
        public Bounds localBounds { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return positions.Length; }
            set
            {
                Vector3[] resized = new Vector3[Mathf.Max(0, value)];
                System.Array.Copy(positions, resized, Mathf.Min(positions.Length, resized.Length));
                positions = resized;
            }
        }

        [System.Obsolete("Use positionCount instead.")]
        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        [System.Obsolete("Use startWidth and endWidth instead.")]
        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return index >= 0 && index < positions.Length ? positions[index] : Vector3.zero;
        }
    }
}
