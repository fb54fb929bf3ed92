// Stand-in for Shapes: a disc's values (nothing is drawn).
using UnityEngine;

namespace Shapes
{
    public class Disc : MonoBehaviour
    {
        public float Radius, Thickness;
        public Color Color;
    }
}
