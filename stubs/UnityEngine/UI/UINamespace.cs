// Stand-in for the Unity engine's UnityEngine.UI namespace: not the engine. src/ imports the namespace
// but uses none of its types, so only this empty marker is here to make the namespace exist.
namespace UnityEngine.UI
{
    internal static class UINamespace
    {
    }
}
