// Stand-in for the engine's UI components (UnityEngine.UI): texts, images, buttons; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        /// <summary>
        /// Only stored: this stub has no pointer input, so nothing checks it, unlike the engine's
        /// Button.
        /// </summary>
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Shadow : Behaviour
    {
        public Color effectColor;
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }
}
