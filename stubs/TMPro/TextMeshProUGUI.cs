// Stand-in for TextMeshPro's UI text, not TextMeshPro itself: it holds the text a renderer would draw.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text { get; set; } = string.Empty;
    }
}
