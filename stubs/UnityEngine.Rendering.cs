// Stand-in for Unity's rendering namespace (UnityEngine.Rendering): PercantageGridLayoutFitter names it, calls nothing in it.
namespace UnityEngine.Rendering;

internal static class RenderingNamespace { }
