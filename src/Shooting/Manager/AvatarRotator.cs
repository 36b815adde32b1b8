/*
 * Turns horizontal pointer drags on this UI element into avatar rotation by passing the drag's
 * start and current x to AvatarManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TeltaNix.Utils;

namespace TeltaNix.Shooting.Manager
{
    public class AvatarRotator : MonoBehaviour, IBeginDragHandler, IDragHandler
    {
        private Vector2 startingPosition;

        public void OnBeginDrag(PointerEventData eventData)
        {
            // The start is stored once per drag, so each OnDrag passes the total offset and not a
            // per-frame change.
            startingPosition = eventData.position;
            if (AvatarManager.IsInstanceExists)
            {
                AvatarManager.instance.BeginDrag();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (AvatarManager.IsInstanceExists)
            {
                AvatarManager.instance.DragRotation(startingPosition.x, eventData.position.x);
            }
        }
    }
}
