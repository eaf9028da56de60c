// Stand-in for TextMesh Pro (TMPro), not the package itself: text components that keep the text and
// colour the game sets. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
