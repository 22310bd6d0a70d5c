// Stand-in for the namespace Sound, which scripts import but use nothing from. An empty
// namespace is not kept in a compiled library, so it holds one internal placeholder type.
namespace Sound
{
    internal static class Placeholder
    {
    }
}
