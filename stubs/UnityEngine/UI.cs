// Stand-in for Unity's UI widgets and events: their data and click events, with no layout or drawing.
using System;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        public float minValue;
        public float maxValue = 1;
        float current;

        /// <summary>
        /// Only this setter clamps. Changing minValue or maxValue later leaves a stored value
        /// outside the new range, whereas Unity's Slider clamps again when its limits change. This
        /// stub also raises no onValueChanged event.
        /// </summary>
        public float value
        {
            get => current;
            set => current = Math.Min(Math.Max(value, minValue), maxValue);
        }
    }

    public class Button : Component
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }
}
