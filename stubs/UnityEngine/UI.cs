// Stand-in for the Unity UI package (UnityEngine.UI: Graphic, Image, RawImage, Selectable, Button, Toggle, LayoutElement,
// VerticalLayoutGroup) and UnityEngine.RectTransformUtility: the components hold their state and raise their events;
// nothing is drawn. The host clicks through IPointerClickHandler.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class RectTransformUtility
    {
        /// <summary>True when the point lies in the rect placed at the transform's world position.</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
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
        public virtual bool IsInteractable() => m_Interactable;
    }

    public partial class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>A left click on an active, interactable button raises onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !isActiveAndEnabled || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public partial class Toggle : Selectable, IPointerClickHandler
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

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !isActiveAndEnabled || !IsInteractable()) return;
            isOn = !isOn;
        }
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
