/*
 * Scene object for one piece of trash, built from a TrashData asset. Awake copies its icon into
 * both the icon and outline renderers and refits the polygon collider. SetSortingOrder keeps the
 * outline one layer beneath the icon.
 */
using UnityEngine;

public class TrashItem : MonoBehaviour
{
    public TrashData Data => currentItem;

    [SerializeField]
    private SpriteRenderer icon;

    [SerializeField]
    private SpriteRenderer outline;
    [SerializeField]
    private TrashData currentItem;
    PolygonCollider2D polygonCollider;

    void Awake()
    {
        icon.sprite = currentItem.Icon;
        outline.sprite = currentItem.Icon;
        polygonCollider = GetComponent<PolygonCollider2D>();
        Debug.Log("TrashItem");

        Utils.UpdatePolygonCollider2DShape(gameObject,0.05f);
    }

    public void SetSortingOrder(int order)
    {
        icon.sortingOrder = order;
        // With order 10, the outline draws at 9, directly behind the icon.
        outline.sortingOrder = order - 1;
    }

    /// <summary>
    /// In the editor, falls back to a SpriteRenderer on this object and previews the data's icon.
    /// </summary>
    void OnValidate()
    {
        if (!icon) 
        {
            icon = GetComponent<SpriteRenderer>();
        }
        if (!icon)
        {
            Debug.LogError("TrashItem does not have a SpriteRenderer component attached to it!", gameObject);
        }
        if(currentItem)
        {
            icon.sprite = currentItem.Icon;
        }
    }
}
