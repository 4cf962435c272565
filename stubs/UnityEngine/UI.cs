// Stand-in for the Unity engine's UI, events and event system: only what the scripts call.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        internal override string Show() => "text=" + text;
    }

    public class Image : Component
    {
        public float fillAmount = 1;
        internal override string Show() => "fill=" + fillAmount;
    }

    public class Slider : Component
    {
        public float value;
        internal override string Show() => "value=" + value;
    }

    public class Button : Component, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>
        /// Invokes onClick with no check, while Unity's Button ignores the click when it is
        /// inactive or not interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }

    public class ScrollRect : MonoBehaviour
    {
        private RectTransform c;
        public RectTransform content => c ?? (c = new RectTransform());
        public virtual void OnDrag(PointerEventData eventData) => content.anchoredPosition += eventData.delta;
        public virtual void OnEndDrag(PointerEventData eventData) { }
        protected virtual void SetContentAnchoredPosition(Vector2 position) => content.anchoredPosition = position;
        internal override string Show() => "knob=" + content.anchoredPosition;
    }
}
