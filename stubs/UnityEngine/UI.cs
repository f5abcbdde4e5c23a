// Stand-ins for UnityEngine.UI components: they keep the state the code sets (texts, sprites, values)
// and raise their events when the host or a test clicks or sets them.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        Material mat;
        public Color color = Color.white;
        public Material material { get { return mat ?? (mat = new Material ()); } set { mat = value; } }
    }
    public class Text : Graphic {
        public string text = "";
    }
    public class Image : Graphic {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : Behaviour {
        public bool interactable = true;
    }
    public class Button : Selectable {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent ();
    }
    public class Scrollbar : Selectable {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        float v;
        public ScrollEvent onValueChanged = new ScrollEvent ();
        public float value {
            get { return v; }
            set { v = Mathf.Clamp01 (value); onValueChanged.Invoke (v); }
        }
    }
    // Scrolling moves its vertical scrollbar with it.
    public class ScrollRect : Behaviour {
        float v;
        public Scrollbar verticalScrollbar;
        public float verticalNormalizedPosition {
            get { return v; }
            set { v = value; if (verticalScrollbar != null) verticalScrollbar.value = value; }
        }
    }
    public class CanvasScaler : Behaviour {
        public float matchWidthOrHeight;
    }
}
