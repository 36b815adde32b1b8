// Stand-in for the Unity engine: UnityEngine.RectTransform, the Transform of UI objects.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
    }
}
