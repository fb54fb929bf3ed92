/*
 * Marks an object as a drop place for dragged special items. Pointer hover is relayed to
 * UnityEvents, TryDropItem accepts only item types listed in AcceptsItems, and an interaction flag
 * is kept in step with the hover collider's enabled state.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragTarget : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public List<SpecialItemType> AcceptsItems;
    [SerializeField] protected Collider2D hoverArea;

    public UnityEvent OnHoverStart = new();
    public UnityEvent OnHoverEnd = new();
    public UnityEvent OnDropped = new();

    protected bool interactionEnabled = false;
    public virtual bool InteractionEnabled => interactionEnabled;

    protected virtual void Awake()
    {
        // Targets start disabled. Passing animate as false applies the state at once, and because
        // the call is virtual, subclass overrides also run from here.
        SetInteractionEnabled(false, false);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        OnHoverStart.Invoke();
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        OnHoverEnd.Invoke();
    }

    public virtual bool TryDropItem(SpecialItem item, Vector3 worldPosition)
    {
        if (AcceptsItems.Contains(item.ItemType))
        {
            OnDropped.Invoke();
            return true;
        }

        Debug.LogError("This should not happen. Item " + item.InternalName + " is not accepted by " + name);
        return false;
    }

    public virtual void SetInteractionEnabled(bool value, bool animate = true)
    {
        interactionEnabled = value;
        hoverArea.enabled = value;
    }

    public void ToggleInteraction()
    {
        SetInteractionEnabled(!InteractionEnabled, true);
    }
}
