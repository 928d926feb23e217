// Stand-in for TextMesh Pro's UI text: it holds the text; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        [field: SerializeField] public string text { get; set; }
    }
}
