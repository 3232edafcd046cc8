// Stand-in for TextMesh Pro (TMPro.TextMeshProUGUI): a UI text that keeps its string.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
