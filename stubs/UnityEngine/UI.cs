// Stand-in for UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems: events, buttons, texts,
// images and pointer handlers, with no drawing. A click is Button.Click() or EventSystem.Click().
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);
    public delegate void UnityAction<T0, T1, T2>(T0 a, T1 b, T2 c);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() { calls.Clear(); }
        public int listenerCount { get { return calls.Count; } }
        protected void invoke(params object[] args) { foreach (var d in calls.ToList()) d.DynamicInvoke(args); }
    }
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction a) { calls.Add(a); }
        public void RemoveListener(UnityAction a) { calls.Remove(a); }
        public void Invoke() { foreach (var d in calls.ToList()) ((UnityAction)d)(); }
    }
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> a) { calls.Add(a); }
        public void RemoveListener(UnityAction<T0> a) { calls.Remove(a); }
        public void Invoke(T0 a) { foreach (var d in calls.ToList()) ((UnityAction<T0>)d)(a); }
    }
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> a) { calls.Add(a); }
        public void RemoveListener(UnityAction<T0, T1> a) { calls.Remove(a); }
        public void Invoke(T0 a, T1 b) { foreach (var d in calls.ToList()) ((UnityAction<T0, T1>)d)(a, b); }
    }
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> a) { calls.Add(a); }
        public void RemoveListener(UnityAction<T0, T1, T2> a) { calls.Remove(a); }
        public void Invoke(T0 a, T1 b, T2 c) { foreach (var d in calls.ToList()) ((UnityAction<T0, T1, T2>)d)(a, b, c); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public static class EventSystem
    {
        /// <summary>A tap on a field object: its click handlers run if it is active and its collider is on.</summary>
        public static bool Click(GameObject g)
        {
            if (g == null || !g.activeInHierarchy) return false;
            var col = g.GetComponent<Collider2D>();
            if (col != null && !col.enabled) return false;
            var handlers = g.GetComponents<IPointerClickHandler>();
            foreach (var h in handlers) h.OnPointerClick(new PointerEventData());
            return handlers.Length > 0;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Image : Graphic { public Sprite sprite; }
    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 28;
        public TextAnchor alignment;
        /// <summary>
        /// Width here is just the character count times fontSize, so "abc" at size 28 gives 84,
        /// unlike Unity, which lays the text out with its font's glyph widths.
        /// </summary>
        public float preferredWidth { get { return (text ?? string.Empty).Length * fontSize; } }
        /// <summary>
        /// Height is the line count times fontSize times 1.2, so one line break at size 28 gives 2
        /// * 28 * 1.2 = 67.2, unlike Unity, which measures the font's own line height.
        /// </summary>
        public float preferredHeight { get { return ((text ?? string.Empty).Count(c => c == '\n') + 1) * fontSize * 1.2f; } }
    }
    public class Outline : Behaviour { public Color effectColor; }
    public class ScrollRect : Behaviour { public bool horizontal = true; public float horizontalNormalizedPosition; }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
        /// <summary>A tap: runs onClick when the button is shown and interactable.</summary>
        public bool Click()
        {
            if (!interactable || !gameObject.activeInHierarchy || !enabled) return false;
            onClick.Invoke();
            return true;
        }
    }
}
