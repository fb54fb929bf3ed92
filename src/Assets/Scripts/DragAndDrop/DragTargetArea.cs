/*
 * Adds visuals to a drop target: the area sprite tweens toward HoverColor on pointer enter and
 * back to DefaultColor on exit, and it fades in or out when interaction is toggled. An accepted
 * drop spawns a copy of itemPrefab that shows the item's icon. Each visual step is skipped when
 * its sprite reference is unset.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragTargetArea : DragTarget
{
    [Space]
    [SerializeField] private SpriteRenderer area;
    [SerializeField] private SpriteRenderer itemPrefab;

    public Color DefaultColor = Color.white;
    public Color HoverColor = Color.green;
    public float HoverAnimationDuration = 0.4f;

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);

        if (area != null)
            area.DOColor(HoverColor, HoverAnimationDuration).SetEase(Ease.OutCubic);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);

        if (area != null)
            area.DOColor(DefaultColor, HoverAnimationDuration).SetEase(Ease.OutCubic);
    }

    public override bool TryDropItem(SpecialItem item, Vector3 worldPosition)
    {
        if (base.TryDropItem(item, worldPosition))
        {
            if (itemPrefab != null)
            {
                // Z is zeroed so the spawned sprite sits on the 2D plane at the drop point.
                worldPosition.z = 0f;
                var droppedItem = Instantiate(itemPrefab, worldPosition, Quaternion.identity);
                droppedItem.sprite = item.Icon;
            }

            return true;
        }

        return false;
    }

    public override void SetInteractionEnabled(bool value, bool animate = true)
    {
        base.SetInteractionEnabled(value, animate);

        if (area != null)
        {
            // This keeps the RGB and sets alpha to 0. With the default white it is (1, 1, 1, 0),
            // so disabling fades the area out rather than changing its hue.
            var transparent = new Color(DefaultColor.r, DefaultColor.g, DefaultColor.b, 0f);
            area.DOColor(value ? DefaultColor : transparent, animate ? 0.4f : 0f).SetEase(Ease.OutCubic);
        }
    }

    public void UpdateColliderShape()
    {
        Utils.UpdatePolygonCollider2DShape(gameObject, 0.05f);
    }
}
