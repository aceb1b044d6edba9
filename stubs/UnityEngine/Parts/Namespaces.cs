// Stand-ins for namespaces that Carbon's scripts import but take nothing from (UnityEngine.Audio, UnityEngine.PlayerLoop,
// UnityEditor.Build.Content); not Unity's code. Each holds one internal type only so that the namespace exists.
namespace UnityEngine.Audio
{
    internal static class AudioNamespaceStandIn { }
}

namespace UnityEngine.PlayerLoop
{
    internal static class PlayerLoopNamespaceStandIn { }
}

namespace UnityEditor.Build.Content
{
    internal static class BuildContentNamespaceStandIn { }
}
