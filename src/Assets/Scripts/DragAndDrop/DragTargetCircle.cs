/*
 * A circular drop zone that reacts to the pointer with icon tweens. Once the base class accepts a
 * dropped item, it either reveals a linked object or spawns the item's prefab, and then hides
 * itself. SetInteractionEnabled fades the outline and icon in or out and shrinks the icon toward
 * MinIconSize, so a disabled circle stays in the scene but is nearly invisible.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragTargetCircle : DragTarget
{
    public enum DropBehaviour { ActivateObject, SpawnItemPrefab }

    public DropBehaviour Behaviour;
    [Space] public GameObject ObjectToActivate;

    [Space]
    [SerializeField] private SpriteRenderer outline;
    [SerializeField] private SpriteRenderer icon;

    /// <summary>
    /// Scale factor the icon shrinks to while interaction is disabled; at the default 0.1 a
    /// unit-sized icon ends at one tenth of its size.
    /// </summary>
    public float MinIconSize = 0.1f;
    public float DefaultIconSize = 1f;
    public float HoverIconSize = 1.2f;
    public float HoverAnimationDuration = 0.4f;

    protected override void Awake()
    {
        base.Awake();

        // Hidden at start so that it only appears after a successful drop of the ActivateObject
        // kind.
        if (ObjectToActivate)
        {
            ObjectToActivate.SetActive(false);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);

        if (icon != null)
        {
            // The punch adds up to 0.1 on every axis and oscillates back to the starting scale
            // over 0.5 seconds with 5 vibrations.
            icon.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 5);
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);

        if (icon != null)
        {
            // Killing the tweens first stops a running punch, which could otherwise keep changing
            // the scale after the reset below.
            icon.transform.DOKill();
            icon.transform.localScale = Vector3.one;
        }
    }

    public override bool TryDropItem(SpecialItem item, Vector3 worldPosition)
    {
        // The behaviour branches run only after the base class accepts the item; otherwise nothing
        // is shown or spawned.
        if (base.TryDropItem(item, worldPosition))
        {
            switch (Behaviour)
            {
                case DropBehaviour.ActivateObject:
                    if (ObjectToActivate)
                    {
                        ObjectToActivate.SetActive(true);
                        // The circle hides itself so the revealed object takes its place.
                        gameObject.SetActive(false);
                        return true;
                    }
                    else
                        Debug.LogWarning("No object to activate on drop");

                    return false;
                case DropBehaviour.SpawnItemPrefab:
                    if (item.Prefab)
                    {
                        // Z is set to 0 so the spawned prefab sits on the 2D plane whatever z the
                        // caller passed in.
                        worldPosition.z = 0f;
                        var spawnedItemGO = Instantiate(item.Prefab, worldPosition, Quaternion.identity);
                        // The spawned object starts at 0.8 scale and grows to 1 over 0.2 seconds.
                        spawnedItemGO.transform.DOScale(Vector3.one, 0.2f).From(Vector3.one * 0.8f).SetEase(Ease.OutCubic);

                        gameObject.SetActive(false);

                        return true;
                    }
                    else
                        Debug.LogWarning("No prefab to spawn on drop");

                    return false;
            }
        }

        return false;
    }


    public override void SetInteractionEnabled(bool value, bool animate = true)
    {
        base.SetInteractionEnabled(value, true);

        if (outline != null)
            outline.DOFade(value ? 1 : 0, animate ? 0.4f : 0f).SetEase(Ease.OutCubic);

        if (icon != null)
        {
            icon.DOFade(value ? 1 : 0, animate ? 0.4f : 0f).SetEase(Ease.OutCubic);
            var minScale = Vector3.one * MinIconSize;
            // OutBack overshoots slightly past the target scale before it settles.
            icon.transform.DOScale(value ? Vector3.one : minScale, animate ? 0.3f : 0f).SetEase(Ease.OutBack);
        }
    }
}
