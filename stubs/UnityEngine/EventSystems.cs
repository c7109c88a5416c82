// Stand-in for the Unity engine (UnityEngine.EventSystems): selection state and pointer handler interfaces that the host calls.
namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public partial class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    /// <summary>The one event system (no scene adds another): holds the selected object.</summary>
    public partial class EventSystem
    {
        private GameObject _selected;

        public static EventSystem current { get; } = new EventSystem();
        public GameObject currentSelectedGameObject => _selected != null ? _selected : null;
        public void SetSelectedGameObject(GameObject selected) => _selected = selected;

        internal static void ResetState() => current._selected = null;
    }
}
