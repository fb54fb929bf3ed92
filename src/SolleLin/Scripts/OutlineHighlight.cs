/*
 * Highlightable that shows an outline by fading a SpriteRenderer's alpha with DOTween: hidden
 * instantly at Start, then faded in or out over transitionDuration.
 */
using DG.Tweening;
using UnityEngine;

public class OutlineHighlight : Highlightable
{
    [SerializeField]
    private float transitionDuration = 0.2f; // seconds
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    protected override void Start()
    {
        spriteRenderer.DOFade(0, 0);
    }

    public override void Highlight()
    {
        spriteRenderer.DOFade(1,transitionDuration);
    }

    public override void Unhighlight()
    {
        spriteRenderer.DOFade(0, transitionDuration);

    }
}
