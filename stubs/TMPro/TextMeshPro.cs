// Stand-in for TextMesh Pro: a UI text with a colour.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text;
    }
}
