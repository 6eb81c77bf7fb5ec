// Stand-in for Unity's engine UI and events (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// Graphic, Text, Image, Button, Toggle, ToggleGroup, Slider, ScrollRect, UnityEvent, pointer interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
        internal UnityEventBase Copy()
        {
            var c = (UnityEventBase)MemberwiseClone();
            c.calls = new List<Delegate>(calls);
            return c;
        }
        internal void Fire(Action<Delegate> call)
        {
            foreach (var d in calls.ToArray())
                try { call(d); } catch (Exception x) { Debug.LogException(x); }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => Fire(d => ((UnityAction)d)());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => Fire(d => ((UnityAction<T0>)d)(arg0));
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector3 position;
    }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        [SerializeField] float fill = 1;
        [field: SerializeField] public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        [field: SerializeField] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            // Checks only active and enabled; Unity's Button also ignores clicks while it is not
            // interactable, which this stub lacks.
            if (gameObject.activeInHierarchy && enabled) onClick.Invoke();
        }
    }

    /// <summary>In a group that does not allow switching off, only another toggle turning on turns it off.</summary>
    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        [field: SerializeField] public ToggleGroup group { get; set; }
        public bool isOn
        {
            get => m_IsOn;
            set { if (value != m_IsOn && (value || group == null || group.allowSwitchOff)) Set(value); }
        }
        void Set(bool value)
        {
            m_IsOn = value;
            if (value && group != null)
                foreach (var t in Engine.all.OfType<Toggle>().ToArray())
                    if (t != this && t.group == group && t.m_IsOn) t.Set(false);
            onValueChanged.Invoke(value);
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (gameObject.activeInHierarchy && enabled) isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// Stored as given, with no minValue, maxValue or onValueChanged, whereas Unity's Slider
        /// clamps the value (0 to 1 by default) and raises that event.
        /// </summary>
        [field: SerializeField] public float value { get; set; }
    }

    public class ScrollRect : MonoBehaviour { }
}
