// Stand-in for the UnityEngine.Assertions namespace (engine stand-in; no Unity here): UIShop imports
// it and uses nothing from it.
namespace UnityEngine.Assertions
{
    internal static class Assert
    {
    }
}
