/*
 * Describes a circular area around the object. OnValidate copies Radius, outline thickness and
 * both colours onto the two Shapes discs whenever inspector values change. A red wire sphere of
 * the same radius is drawn when the object is selected in the editor.
 */
using Shapes;
using UnityEngine;

public class ItemAreaEffect : MonoBehaviour
{
    [SerializeField] private Disc areaVisual;
    [SerializeField] private Disc outlineVisual;
    [SerializeField] private LayerMask areaLayerMask;

    public float Radius = 5f;
    public float OutlineThickness = 0.2f;
    public Color AreaColor = Color.red;
    public Color OutlineColor = Color.black;

    public void ShowRadius()
    {

    }

    public void ApplyEffect()
    {
        var colliders = Physics2D.OverlapCircleAll(transform.position, Radius);

        foreach (var collider in colliders)
        {

        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, Radius);
    }

    private void OnValidate()
    {
        areaVisual.Radius = Radius;
        outlineVisual.Radius = Radius;

        outlineVisual.Thickness = OutlineThickness;
        areaVisual.Color = AreaColor;
        outlineVisual.Color = OutlineColor;
    }
}
