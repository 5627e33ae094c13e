// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the components
// keep the values scripts set, so the host and tests can read them; nothing is drawn. A Button's onClick
// runs when the host clicks it.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public bool IsDestroyed() => destroyed;
    }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
    }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData e); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData e); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();
        /// <summary>The host has no pointer over a UI element.</summary>
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        /// <summary>Like Unity's default UI material until a script sets one.</summary>
        public Material material { get; set; } = new Material((Shader)null);
        public RectTransform rectTransform => (RectTransform)transform;
    }
    public class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic
    {
        /// <summary>Missing art: a blank sprite until a script sets one.</summary>
        public Sprite sprite { get; set; } = (Sprite)Resources.Placeholder(typeof(Sprite), "blank");
        public Sprite overrideSprite { get => overrideValue ?? sprite; set => overrideValue = value; }
        private Sprite overrideValue;
    }
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }
    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        /// <summary>Host: a player's click; an uninteractable or inactive button ignores it.</summary>
        public bool Click()
        {
            if (!interactable || !isActiveAndEnabled) return false;
            try { onClick.Invoke(); }
            catch (Exception e) { Engine.Report(e, this); }
            return true;
        }
    }
    public class Scrollbar : Selectable
    {
        public float size { get; set; } = 1f;
    }
    public class ScrollRect : UIBehaviour
    {
        public Vector2 velocity { get; set; }
    }
    public class GraphicRaycaster : UIBehaviour { }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}
