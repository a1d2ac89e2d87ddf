// Stand-in for UnityEngine.UI: graphics and images hold what the scripts set, a Button's onClick
// invokes its listeners, a GridLayoutGroup holds its cell size and column count.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public Material material { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public float alphaHitTestMinimumThreshold { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize { get; set; }
        public int constraintCount { get; set; }
    }
}
