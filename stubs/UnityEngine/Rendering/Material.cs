// Stand-in for UnityEngine's Material and Shader (engine stand-in; no Unity here): properties are kept by Shader.PropertyToID id and read back; nothing is drawn.
using System.Collections.Generic;
using System.Collections.Immutable;

namespace UnityEngine
{
    public class Material : Object
    {
        // Immutable, so a copy (new Material or Instantiate) never shares later changes.
        ImmutableDictionary<int, object> values = ImmutableDictionary<int, object>.Empty;
        int renderQueueValue = -1;
        internal Renderer owner;

        // Unity has no public parameterless constructor; Resources' placeholders need one. As in
        // Unity, a material always has a shader: here a blank one of its own.
        public Material()
        {
            shader = new Shader();
            shader.name = "Standard";
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException("source");
            }
            shader = source.shader;
            values = source.values;
            renderQueueValue = source.renderQueueValue;
            name = source.name;
        }

        public Shader shader { get; set; }

        // -1 (the default) follows the shader: Geometry, 2000.
        public int renderQueue
        {
            get { return renderQueueValue >= 0 ? renderQueueValue : 2000; }
            set { renderQueueValue = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        // Unity knows the shader's properties; here a property exists once it has been set.
        public bool HasProperty(string name)
        {
            return values.ContainsKey(Shader.PropertyToID(name));
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetFloat(int nameID, float value)
        {
            values = values.SetItem(nameID, value);
        }

        public float GetFloat(string name)
        {
            return GetFloat(Shader.PropertyToID(name));
        }

        public float GetFloat(int nameID)
        {
            object v;
            return values.TryGetValue(nameID, out v) && v is float ? (float)v : 0f;
        }

        public void SetColor(string name, Color value)
        {
            SetColor(Shader.PropertyToID(name), value);
        }

        public void SetColor(int nameID, Color value)
        {
            values = values.SetItem(nameID, (Vector4)value);
        }

        public Color GetColor(string name)
        {
            return GetColor(Shader.PropertyToID(name));
        }

        public Color GetColor(int nameID)
        {
            return GetVector(nameID);
        }

        public void SetVector(string name, Vector4 value)
        {
            SetVector(Shader.PropertyToID(name), value);
        }

        public void SetVector(int nameID, Vector4 value)
        {
            values = values.SetItem(nameID, value);
        }

        public Vector4 GetVector(string name)
        {
            return GetVector(Shader.PropertyToID(name));
        }

        public Vector4 GetVector(int nameID)
        {
            object v;
            return values.TryGetValue(nameID, out v) && v is Vector4 ? (Vector4)v : Vector4.zero;
        }

        public void SetTexture(string name, Texture value)
        {
            SetTexture(Shader.PropertyToID(name), value);
        }

        public void SetTexture(int nameID, Texture value)
        {
            values = values.SetItem(nameID, value);
        }

        public Texture GetTexture(string name)
        {
            return GetTexture(Shader.PropertyToID(name));
        }

        public Texture GetTexture(int nameID)
        {
            object v;
            return values.TryGetValue(nameID, out v) ? v as Texture : null;
        }

        // As Unity, offset and scale live in the vector "<name>_ST": (scale.x, scale.y, offset.x, offset.y).
        public void SetTextureOffset(string name, Vector2 value)
        {
            Vector4 st = TextureST(name);
            values = values.SetItem(Shader.PropertyToID(name + "_ST"), new Vector4(st.x, st.y, value.x, value.y));
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector4 st = TextureST(name);
            return new Vector2(st.z, st.w);
        }

        Vector4 TextureST(string name)
        {
            object v;
            return values.TryGetValue(Shader.PropertyToID(name + "_ST"), out v) && v is Vector4 ? (Vector4)v : new Vector4(1f, 1f, 0f, 0f);
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        // Unity has no public constructor; Resources' placeholders need one.
        public Shader()
        {
        }

        public int maximumLOD { get; set; } = -1;

        // A stable id per property name, for the whole run.
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                int id;
                if (!ids.TryGetValue(name ?? "", out id))
                {
                    id = ids.Count + 1;
                    ids[name ?? ""] = id;
                }
                return id;
            }
        }

        public static void SetGlobalFloat(string name, float value)
        {
            globals[PropertyToID(name)] = value;
        }

        public static void SetGlobalColor(string name, Color value)
        {
            globals[PropertyToID(name)] = (Vector4)value;
        }

        public static void SetGlobalVector(string name, Vector4 value)
        {
            globals[PropertyToID(name)] = value;
        }

        public static void SetGlobalTexture(string name, Texture value)
        {
            globals[PropertyToID(name)] = value;
        }
    }
}
