// Stand-in for UnityEngine.Gizmos (engine stand-in; no Unity here): editor drawing, which a player never shows; the calls do nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static void DrawIcon(Vector3 center, string name, bool allowScaling)
        {
        }
    }
}
