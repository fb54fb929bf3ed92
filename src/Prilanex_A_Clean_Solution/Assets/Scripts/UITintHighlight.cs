/*
 * Tweens the required Image's color to TintColor when highlighted and back to white when
 * unhighlighted, each over AnimationDuration seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UITintHighlight : Highlightable
{
    public Color TintColor = Color.red;
    public float AnimationDuration = 0.2f;
    
    [SerializeField] private Image image;
    
    void Awake()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
    }
    
    public override void Highlight()
    {
        image.DOColor(TintColor, AnimationDuration);
    }

    public override void Unhighlight()
    {
        // White multiplies the sprite's colors by 1, so it shows untinted.
        image.DOColor(Color.white, AnimationDuration);
    }
}
