/*
 * Shows a tooltip container while the pointer hovers a trash item. It hides the container on
 * pointer exit or when a drag begins. Awake sets the label once from the TrashItem's localized
 * title. isDragging keeps hovering from reopening the tooltip mid-drag.
 */
using Doozy.Runtime.UIManager.Containers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TrashItem))]
public class TrashTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private UIContainer uiContainer;

    [SerializeField]
    private TextMeshProUGUI tooltipLabel;

    bool isDragging = false;

    public void Awake()
    {
        // Needs TrashItem.Data assigned, or reading Title throws.
        tooltipLabel.text = GetComponent<TrashItem>().Data.Title;
    }
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;
        uiContainer.Hide();
    }

    public void OnDrag(PointerEventData eventData)
    {
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(!isDragging)
            uiContainer.Show();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        uiContainer.Hide();
    }
}
