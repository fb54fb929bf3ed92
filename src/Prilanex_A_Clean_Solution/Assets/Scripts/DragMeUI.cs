/*
 * Shows a SpecialItem's icon and outline in a UI slot and lets the player drag it out as a
 * floating copy. Starting a drag hides the slot's icon and spawns a DraggedItemUI under
 * draggedObjectParent. Each drag step moves that copy, marks whether a collider on
 * raycastLayerMask lies under the mouse, and reports the world point. On release, a hit hands the
 * item to a DragTarget under that collider, while a miss tweens the copy back to the slot and
 * destroys it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragMeUI : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public SpecialItem CurrentItem { get; protected set; }
    
    public UnityEngine.Events.UnityEvent<SpecialItem> OnDragStartEvent;
    public UnityEngine.Events.UnityEvent<SpecialItem, Vector3> OnDragEvent;
    public UnityEngine.Events.UnityEvent<SpecialItem, Vector3> OnDragCompletedEvent;

    [SerializeField] private Image icon;
    [SerializeField] private Image outline;

    [SerializeField] private Sprite cupIcon;
    
    [SerializeField] private RectTransform draggedObjectParent;
    [SerializeField] private DraggedItemUI draggedObjectPrefab;
    [Space]
    [SerializeField] private float ScaleWhileDragging = 0.6f;

    [Space]
    [SerializeField] private LayerMask raycastLayerMask;
    
    private DraggedItemUI draggedObjectInstance;
    


    private void Start()
    {
        UpdateUI();
    }

    public void SetItems(SpecialItem currentItem)
    {
        CurrentItem = currentItem;
        UpdateUI();
    }

    protected void UpdateUI()
    {
        // A null item leaves both sprites null, so the slot shows nothing.
        icon.sprite = CurrentItem?.Icon;
        outline.sprite = CurrentItem?.IconOutline;
    }
    

    public void OnBeginDrag(PointerEventData eventData)
    {
        icon.enabled = false;

        draggedObjectInstance = Instantiate(draggedObjectPrefab, draggedObjectParent);
        draggedObjectInstance.SetIcon(icon.sprite);

        // Shrinks the copy over 0.3 seconds while it takes the slot's anchored position.
        draggedObjectInstance.transform.DOScale(Vector3.one * ScaleWhileDragging, 0.3f).SetEase(Ease.OutCubic);
        draggedObjectInstance.transform.GetComponent<RectTransform>().anchoredPosition = icon.rectTransform.anchoredPosition;
        
        OnDragStartEvent.Invoke(CurrentItem);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (draggedObjectInstance == null)
        {
            return;
        }

        // Generate position
        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);


        // A zero-direction ray acts as a point test, so only colliders overlapping the mouse's
        // world point count.
        RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero, 1000, raycastLayerMask);
        if (hit.collider != null)
        {
            draggedObjectInstance.SetDroppable(true);
        }
        else
        {
            draggedObjectInstance.SetDroppable(false);

        }

        // Scales the pixel delta to a 1920-wide reference. On a 960-pixel screen, a 10-pixel move
        // becomes 20 units.
        draggedObjectInstance.transform.GetComponent<RectTransform>().anchoredPosition += eventData.delta / Screen.width * 1920f; 
        
        // Listeners get the point on the z = 0 plane, not at the camera's depth.
        position.z = 0;
        
        OnDragEvent.Invoke(CurrentItem, position);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
   
        //  Use a raycast to check if we are hovering a valid target
        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(position, Vector2.zero, 1000, raycastLayerMask);

        if (hit.collider != null)
        {
            // Runs before TryDropItem, so OnDragCompletedEvent fires before the target receives
            // the item.
            OnSuccessfulDragEnd();
            hit.collider.GetComponentInChildren<DragTarget>().TryDropItem(CurrentItem, position);
        }
        else
        {
            OnFailedDragEnd();
        }
    }

    protected virtual void OnSuccessfulDragEnd()
    {
        icon.enabled = true;
        icon.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutCubic);

        // A zero-length tween means the copy is destroyed as soon as the tween completes.
        draggedObjectInstance.transform.GetComponent<RectTransform>().DOScale(Vector3.zero, 0f).SetEase(Ease.InCubic).OnComplete(() => Destroy(draggedObjectInstance.gameObject));

        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        position.z = 0f;
        OnDragCompletedEvent.Invoke(CurrentItem, position);

    }
    
    protected virtual void OnFailedDragEnd()
    {
        // The callback uses this local, so it destroys this copy even if a new drag has replaced
        // the field. It turns the icon back on only when no newer drag has started.
        var returningObject = draggedObjectInstance;
        draggedObjectInstance.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InCubic);
        draggedObjectInstance.transform.GetComponent<RectTransform>().DOAnchorPos(icon.rectTransform.anchoredPosition, 0.5f).OnComplete(() =>
        {
            if (draggedObjectInstance == returningObject)
                icon.enabled = true;
            Destroy(returningObject.gameObject);
        });
        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        position.z = 0f;
        OnDragCompletedEvent?.Invoke(CurrentItem, position);
    }
}
