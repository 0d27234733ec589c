// Stand-in for UnityEngine.UI Graphic, Image and Text (Unity UI): what is set is kept; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        Material mat;

        public Color color { get; set; } = Color.white;
        // Unity gives a default UI material when none is set; here each graphic makes its own blank one.
        public Material material => mat ??= new Material();
        // UI objects carry a RectTransform in Unity; a plain Transform is swapped for one on first use.
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();

        // Blank sprites and fonts have no size to take.
        public void SetNativeSize() { }
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public bool fillClockwise { get; set; } = true;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
    }
}
