// Stand-in for UnityEngine's Texture, Texture2D, RenderTexture and Sprite (engine stand-in; no Unity here): sizes and sampling settings held as set; no pixels.
namespace UnityEngine
{
    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
        bool created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;

        [System.Obsolete("Use RenderTexture.autoGenerateMips instead.")]
        public bool generateMips { get; set; } = true;

        [System.Obsolete("Use RenderTexture.dimension instead.")]
        public bool isCubemap { get; set; }

        /// <summary>
        /// Unity allocates the texture's GPU resource in Create and frees it in Release. Here both
        /// only flip the flag that IsCreated returns, and Create always reports success.
        /// </summary>
        public bool Create()
        {
            created = true;
            return true;
        }

        public void Release()
        {
            created = false;
        }

        public bool IsCreated()
        {
            return created;
        }
    }

    public sealed class Sprite : Object
    {
        // Unity has no public constructor; Resources' placeholders need one.
        public Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        // In pixels from the rect's corner, as Unity gives it.
        public Vector2 pivot { get; private set; }

        // pivot is normalised (0..1 across the rect), as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            return sprite;
        }
    }
}
