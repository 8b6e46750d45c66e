// A plain stand-in for Unity's UI and event system, not the real ones: the members that the
// game's scripts call. Nothing is drawn, and pointer events come from the host (example/).
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        // The size would come from the sprite's art, and there is none here.
        public void SetNativeSize()
        {
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
