/*
 * Moves its object with the mouse while it is dragged. It uses event-system drag callbacks but
 * reads the pointer from Input.mousePosition through Camera.main, so a main camera must exist.
 * Each callback does nothing while IsDraggable is false. Drag steps and the final release position
 * are published through UnityEvents, with z flattened to 0.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool IsDraggable = true;
    public bool IsDragging { get; private set; }

    private Vector3 startPosition;

    [Space]
    public UnityEvent<Vector3> OnDragEvent;
    public UnityEvent<Vector3> OnDragCompletedEvent;

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!IsDraggable) return;

        startPosition = transform.position;
        IsDragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!IsDraggable)
            return;

        var mousePos = Input.mousePosition;
        Vector3 objPosition = Camera.main.ScreenToWorldPoint(mousePos);
        objPosition.z = 0f;
        transform.position = objPosition;

        OnDragEvent?.Invoke(objPosition);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!IsDraggable) return;
        IsDragging = false;
        Vector3 objPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        objPosition.z = 0f;

        OnDragCompletedEvent?.Invoke(objPosition);
    }
}
