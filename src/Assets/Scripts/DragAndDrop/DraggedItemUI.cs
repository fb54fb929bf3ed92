/*
 * Same behaviour as DraggedItem but for a UI Image: SetIcon swaps the picture, SetDroppable(false)
 * highlights the blocked marker, and SetDroppable(true) removes it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DraggedItemUI : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private Highlightable dropBlockedHighlight;

    public void SetIcon(Sprite icon)
    {
        this.icon.sprite = icon;
    }

    public void SetDroppable(bool value)
    {
        if (!value)
        {
            dropBlockedHighlight.Highlight();
            return;
        }

        dropBlockedHighlight.Unhighlight();
    }
}
