// Stand-in for Unity UI (UnityEngine.UI) and UnityEvent: the members the game and its scene use.
using System;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = new(0.2f, 0.2f, 0.2f);
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public UnityEvent onClick = new();
    }

    /// <summary>The value stays within minValue..maxValue; a change fires onValueChanged.</summary>
    public class Slider : Component
    {
        public float minValue, maxValue = 1;
        private float current;
        public UnityEvent onValueChanged = new();

        public float value
        {
            get => current;
            set
            {
                float clamped = Math.Clamp(value, minValue, maxValue);
                if (clamped != current)
                {
                    current = clamped;
                    onValueChanged.Invoke();
                }
            }
        }
    }
}
