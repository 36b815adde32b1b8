// Stand-in for the Unity engine: UnityEngine.UI Text, Image, Selectable and Button; nothing is drawn, they keep their values.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public Color color = new Color(0.196f, 0.196f, 0.196f, 1f);
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public Color color = Color.white;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
