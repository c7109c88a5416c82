// Stand-in for the Unity UI package (UnityEngine.UI: Graphic, Image, RawImage, Selectable, Button, Toggle, LayoutElement,
// VerticalLayoutGroup) and UnityEngine.RectTransformUtility: the components hold their state and raise their events;
// nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public static partial class RectTransformUtility
    {
        /// <summary>True when the point lies in the rect placed at the transform's world position.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            if (rect == null) return false;
            Vector3 p = rect.position;
            Rect r = rect.rect;
            return screenPoint.x >= p.x + r.xMin && screenPoint.x <= p.x + r.xMax && screenPoint.y >= p.y + r.yMin && screenPoint.y <= p.y + r.yMax;
        }
    }
}

namespace UnityEngine.UI
{
    public partial class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = new Color(1, 1, 1, 1);

        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public partial class Image : Graphic { }

    public partial class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public partial class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public partial class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public partial class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Setting a new value raises onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;
    }

    public partial class LayoutElement : MonoBehaviour
    {
        public float preferredHeight { get; set; } = -1;
    }

    public partial class VerticalLayoutGroup : MonoBehaviour
    {
        public float spacing { get; set; }
    }
}
