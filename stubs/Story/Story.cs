// Stand-in for the namespace Story, which scripts import but use nothing from. An empty
// namespace is not kept in a compiled library, so it holds one internal placeholder type.
namespace Story
{
    internal static class Placeholder
    {
    }
}
