// Stand-in for the Vectrosity line-drawing asset: the game only imports the namespace, so it holds nothing usable.
namespace Vectrosity
{
    internal static class VectrosityPlaceholder
    {
    }
}
