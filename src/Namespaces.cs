// Namespaces that files import with "using" but that hold nothing the game uses
// (BlastBreaker.Logic, BlastBreaker.Gameplay, Re.UI, pbGameData).
// C# accepts a using directive only for a namespace that contains a type,
// so each one holds a single internal placeholder type and nothing else.

namespace BlastBreaker.Logic
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace BlastBreaker.Gameplay
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Re.UI
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace pbGameData
{
    internal static class NamespacePlaceholder
    {
    }
}
