using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Utils
{

    public static void UpdatePolygonCollider2DShape(this GameObject gameObject, float tolerance = 0.05f)
    {
        SpriteRenderer spriteShape = gameObject.GetComponent<SpriteRenderer>();
        PolygonCollider2D polyCollider = gameObject.GetComponent<PolygonCollider2D>();

        if (spriteShape == null)
        {
            Debug.LogError("GameObject does not have a TrashItem component attached to it!", gameObject);
            return;
        }

        if (polyCollider == null)
        {
            Debug.LogError("GameObject does not have a PolygonCollider2D component attached to it!", gameObject);
            return;
        }

        List<Vector2> srcPath = new List<Vector2>(); // physics shape contains vetices of the sprite shape
        List<Vector2> simplifiedPath = new List<Vector2>(); // vertices of the simplified poly collider shape

        polyCollider.pathCount = spriteShape.sprite.GetPhysicsShapeCount(); // poly collider direct equal to counts of sprite physics shape

        for (int i = 0; i < polyCollider.pathCount; i++)
        {
            spriteShape.sprite.GetPhysicsShape(i, srcPath); // get physics shape of sprite for each physic path
            LineUtility.Simplify(srcPath, tolerance, simplifiedPath); // simplify the path with threshold
            polyCollider.SetPath(i, simplifiedPath); // set the path of the polygon
        }
    }


}
