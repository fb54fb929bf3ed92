/*
 * Drives the sprite that follows a dragged item: SetIcon swaps its picture, SetDroppable(false)
 * highlights the blocked marker, and SetDroppable(true) clears it.
 */
using UnityEngine;

public class DraggedItem : MonoBehaviour
{
    [SerializeField] private SpriteRenderer icon;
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
