// Stand-in for Unity's UI (UnityEngine.UI), UnityEvent (UnityEngine.Events) and pointer interfaces (UnityEngine.EventSystems); nothing is drawn; not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    // ICloneable: an object copy gets its own listener list, not the template's.
    public class UnityEvent : ICloneable
    {
        List<Action> listeners = new List<Action>();
        public object Clone() => new UnityEvent { listeners = new List<Action>(listeners) };
        /// <summary>
        /// Takes System.Action here, while Unity's AddListener takes UnityAction, and this stub has
        /// no RemoveListener or RemoveAllListeners.
        /// </summary>
        public void AddListener(Action call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0> : ICloneable
    {
        List<Action<T0>> listeners = new List<Action<T0>>();
        public object Clone() => new UnityEvent<T0> { listeners = new List<Action<T0>>(listeners) };
        public void AddListener(Action<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg) { foreach (var l in listeners.ToArray()) l(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Button : Behaviour
    {
        Image _image;
        public bool interactable { get; set; } = true;
        public UnityEvent onClick { get; set; } = new UnityEvent();
        public Image image { get => _image != null ? _image : GetComponent<Image>(); set => _image = value; }
    }

    public class Toggle : Behaviour
    {
        bool _isOn = true;
        public bool interactable { get; set; } = true;
        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();
        public bool isOn
        {
            get => _isOn;
            set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Slider : Behaviour
    {
        float _min, _max = 1f, _value;
        public bool interactable { get; set; } = true;
        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();
        public float minValue { get => _min; set { _min = value; Set(_value); } }
        public float maxValue { get => _max; set { _max = value; Set(_value); } }
        public float value { get => _value; set => Set(value); }

        void Set(float v)
        {
            v = Math.Clamp(v, Math.Min(_min, _max), Math.Max(_min, _max));
            if (v == _value) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : Behaviour
    {
        public int stopMovementCount { get; private set; }
        /// <summary>
        /// Only counts calls here, while Unity's StopMovement sets the scroll velocity to zero.
        /// </summary>
        public void StopMovement() => stopMovementCount++;
    }
}
