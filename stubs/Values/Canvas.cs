// Stand-in for the Unity engine: UnityEngine.Canvas and CanvasGroup; nothing is drawn, they keep their values.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}
