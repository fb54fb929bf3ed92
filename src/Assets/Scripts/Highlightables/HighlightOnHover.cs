/*
 * Highlights all Highlightable components on the same GameObject while the pointer is over it and
 * unhighlights them on exit. The list is gathered once in Start, so components added later are not
 * affected.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HighlightOnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private List<Highlightable> highlightables;

    private void Start()
    {
        highlightables = new List<Highlightable>(GetComponents<Highlightable>());
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("Entered item " + gameObject.name);
        foreach (var item in highlightables)
        {
            item.Highlight();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        foreach (var item in highlightables)
        {
            item.Unhighlight();
        }
    }
}
