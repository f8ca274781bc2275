// Stand-in for UnityEngine's LayerMask (engine stand-in; no Unity here).
namespace UnityEngine
{
    // A bit mask of layers. Unity's built-in layer names (0 Default, 1 TransparentFX, 2 Ignore Raycast,
    // 4 Water, 5 UI), then the project's own from ProjectSettings/Layers.txt beside the game
    // ("number name" a line), as Unity's TagManager holds them.
    public struct LayerMask
    {
        private static readonly string[] s_LayerNames = LoadNames();

        private static string[] LoadNames()
        {
            string[] names = new string[32];
            string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
            builtIn.CopyTo(names, 0);
            string file = System.IO.Path.Combine(System.AppContext.BaseDirectory, "ProjectSettings", "Layers.txt");
            if (System.IO.File.Exists(file))
            {
                foreach (string line in System.IO.File.ReadAllLines(file))
                {
                    string[] parts = line.Trim().Split(new char[] { ' ' }, 2);
                    int index;
                    if (parts.Length == 2 && int.TryParse(parts[0], out index) && index >= 0 && index < 32)
                    {
                        names[index] = parts[1].Trim();
                    }
                }
            }
            return names;
        }

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // The layer number of a name, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < s_LayerNames.Length; i++)
            {
                if (s_LayerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        // The name of a layer, or "" when it has none.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_LayerNames.Length)
            {
                return "";
            }
            return s_LayerNames[layer] ?? "";
        }
    }
}
