// Stand-in for the Unity engine: UnityEngine.EventSystems, the drag handler interfaces and the pointer data.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }
}
