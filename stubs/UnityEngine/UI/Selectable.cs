// Stand-in for UnityEngine.UI's controls (engine stand-in; no Unity here): Button, Toggle, Slider and Scrollbar hold their values and raise their events as their setters say.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool isOnValue;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        // Setting a new value raises onValueChanged with it, as in Unity.
        public bool isOn
        {
            get { return isOnValue; }
            set
            {
                if (isOnValue == value)
                {
                    return;
                }
                isOnValue = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float valueValue;

        public float minValue { get; set; } = 0f;

        public float maxValue { get; set; } = 1f;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        // Clamped to minValue..maxValue; a new value raises onValueChanged with it, as in Unity.
        public float value
        {
            get { return valueValue; }
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (valueValue == clamped)
                {
                    return;
                }
                valueValue = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        float sizeValue = 0.2f;
        float valueValue;

        public float size
        {
            get { return sizeValue; }
            set { sizeValue = Mathf.Clamp01(value); }
        }

        public float value
        {
            get { return valueValue; }
            set { valueValue = Mathf.Clamp01(value); }
        }
    }
}
