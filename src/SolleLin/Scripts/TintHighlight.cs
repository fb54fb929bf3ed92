/*
 * Highlightable that tweens every listed SpriteRenderer toward tintColor with DOTween, and tweens
 * them back to white on Unhighlight.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class TintHighlight : Highlightable
{
    [SerializeField]
    private Color tintColor = Color.red;
    [SerializeField]
    private float animationDuration = 0.2f; // seconds
    [SerializeField]
    private List<SpriteRenderer> spriteRenderers;

    public override void Highlight()
    {
        foreach (var spriteRenderer in spriteRenderers)
        {
            spriteRenderer.DOColor(tintColor, animationDuration);
        }

    }

    public override void Unhighlight()
    {
        foreach (var spriteRenderer in spriteRenderers)
        {
            // White is the neutral sprite tint, so this restores the sprites' unmodified colours.
            spriteRenderer.DOColor(Color.white, animationDuration);
        }

    }
}
