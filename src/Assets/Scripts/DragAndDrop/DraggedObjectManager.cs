/*
 * Shows a visual that follows the mouse while an item is dragged, driven by ItemDragSignal
 * messages from the SignalBus. On Start it either instantiates the item's prefab or reveals a
 * child sprite. On Drag it moves that object to the mouse's world position and tests its polygon
 * collider for overlaps, and on End it destroys or hides the object again. customSpawnedObject
 * records which case is live, so End and OnDisable clean up the right way.
 */
using System.Collections.Generic;

using UnityEngine;

using Zenject;

public class DraggedObjectManager : MonoBehaviour
{
    [SerializeField] private LayerMask raycastLayerMask;

    [Inject] private SignalBus signalBus;

    private GameObject draggedObject;
    private SpriteRenderer spriteRenderer;
    private PolygonCollider2D polygonCollider;
    /// <summary>
    /// True when draggedObject is an instantiated prefab that must be destroyed; false when it is
    /// the reused child sprite, which is only hidden.
    /// </summary>
    private bool customSpawnedObject = false;

    /// <summary>
    /// Reused buffer filled by Overlap, so no new list is allocated on each drag update.
    /// </summary>
    private List<Collider2D> collisions = new();

    private void OnEnable()
    {
        polygonCollider = null;

        // Passing true finds the sprite even while its object is inactive, which it is between
        // drags.
        spriteRenderer = GetComponentInChildren<SpriteRenderer>(true);

        signalBus.Subscribe<ItemDragSignal>(OnItemDragSignal);
    }

    private void OnDisable()
    {
        spriteRenderer.gameObject.SetActive(false);
        if (customSpawnedObject)
            Destroy(draggedObject);

        signalBus.Unsubscribe<ItemDragSignal>(OnItemDragSignal);
    }

    private void OnItemDragSignal(ItemDragSignal signal)
    {
        var mousePos = Input.mousePosition;
        var mousePosInWorld = Camera.main.ScreenToWorldPoint(mousePos);

        switch (signal.State)
        {
            case ItemDragSignal.DragState.Start:
                if (signal.Item.Prefab)
                {
                    customSpawnedObject = true;

                    draggedObject = Instantiate(signal.Item.Prefab, mousePosInWorld, Quaternion.identity);
                }
                else
                {
                    customSpawnedObject = false;

                    draggedObject = spriteRenderer.gameObject;
                    draggedObject.SetActive(true);
                }
                // Set only on Start; the Drag step relies on it for the overlap check.
                polygonCollider = draggedObject.GetComponent<PolygonCollider2D>();
                break;
            case ItemDragSignal.DragState.Drag:
                draggedObject.transform.position = mousePosInWorld;
                IsDraggedObjectDroppable();
                break;
            case ItemDragSignal.DragState.End:
                if (customSpawnedObject)
                    Destroy(draggedObject);
                else
                    spriteRenderer.gameObject.SetActive(false);
                break;
        }
    }

    private bool IsDraggedObjectDroppable()
    {
        var filter2D = new ContactFilter2D()
        {
            useLayerMask = true,
            layerMask = raycastLayerMask
        };

        // Droppable means that no collider on raycastLayerMask overlaps the dragged shape, that
        // is, Overlap reports a count of zero.
        return polygonCollider.Overlap(filter2D, collisions) == 0;
    }
}
