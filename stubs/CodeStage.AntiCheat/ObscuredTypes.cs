// Stand-in for the namespace CodeStage.AntiCheat.ObscuredTypes (Anti-Cheat Toolkit), which scripts
// import but use nothing from. An empty namespace is not kept in a compiled library, so it holds
// one internal placeholder type.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class Placeholder
    {
    }
}
