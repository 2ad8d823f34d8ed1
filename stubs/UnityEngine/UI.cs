// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// components that hold their values and raise their events, so that a button click, a toggle or a
// slider runs the game's handlers. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners set in a scene ("persistent") are copied with the object and pointed at the copy by
    /// Instantiate; listeners added from code stay with the object they were added to.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal readonly List<(Object target, string method, object arg)> persistent = new List<(Object, string, object)>();

        /// <summary>A call set in the scene: a method of a component, with a fixed argument or the event's own.</summary>
        public void AddPersistentListener(Object target, string method, object arg = null) => persistent.Add((target, method, arg));
        protected void InvokePersistent(object[] args)
        {
            foreach (var (target, method, arg) in persistent.ToArray())
            {
                if (!target) continue;
                var m = EngineHost.Method(target.GetType(), method, arg?.GetType() ?? (args.Length > 0 ? args[0]?.GetType() : null));
                if (m == null) { Debug.LogError("No method " + method + " on " + target.GetType().Name); continue; }
                var ps = m.GetParameters();
                object[] values = ps.Length == 0 ? null : arg != null ? new[] { arg } : ps.Length == args.Length ? args : null;
                if (ps.Length > 0 && values == null) { Debug.LogError("No fitting " + method + " on " + target.GetType().Name); continue; }
                try { m.Invoke(target, values); }
                catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
        }
        /// <summary>Throws when a call set in the scene names a method that its target does not have.</summary>
        public void CheckPersistent()
        {
            foreach (var (target, method, arg) in persistent)
                if (EngineHost.Method(target.GetType(), method, arg?.GetType()) == null)
                    throw new MissingMethodException(target.GetType().Name, method);
        }
        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var (t, m, a) in persistent)
                copy.persistent.Add((map.TryGetValue(t, out var n) ? (Object)n : t, m, a));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var c in calls.ToArray()) c();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg)
        {
            InvokePersistent(new object[] { arg });
            foreach (var c in calls.ToArray()) c(arg);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }
    public class EventSystem : MonoBehaviour { }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    /// <summary>Calls set in the scene for a tap on the object, while the trigger is enabled.</summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public Events.UnityEvent onPointerClick = new Events.UnityEvent();
        public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled) onPointerClick.Invoke(); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }
    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; }
        public Sprite pressedSprite { get; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool on;
        /// <summary>Raises onValueChanged only when the value changes, as Unity does.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (on && group) group.NotifyOn(this);
                onValueChanged.Invoke(on);
            }
        }
        /// <summary>Sets the value as a scene file does, without raising onValueChanged.</summary>
        public void SetIsOnWithoutNotify(bool value) => on = value;
        /// <summary>As in Unity, a toggle that is on and enabled again in a group tells its group.</summary>
        void OnEnable()
        {
            if (on && group) group.NotifyOn(this);
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable) return;
            // As in Unity, the group keeps a toggle on only when no other of the group is on.
            if (on && group && !group.allowSwitchOff && !FindObjectsOfType<Toggle>().Any(x => x.group == group && x != this && x.on)) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        internal void NotifyOn(Toggle t)
        {
            foreach (var other in FindObjectsOfType<Toggle>().Where(x => x.group == this && x != t)) other.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue, maxValue = 1f;
        public bool wholeNumbers;
        float v;
        public float value
        {
            get => v;
            set
            {
                float n = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) n = Mathf.Round(n);
                if (n == v) return;
                v = n;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public string text = "";
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        public Text captionText;
        public Image captionImage;
        int v;
        public int value
        {
            get => v;
            set
            {
                int n = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (n == v) return;
                v = n;
                if (captionText && options.Count > 0) captionText.text = options[v].text;
                onValueChanged.Invoke(v);
            }
        }
        public void ClearOptions() { options.Clear(); v = 0; }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float horizontalNormalizedPosition;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public int constraintCount = 2;
    }
}

namespace UnityEngine
{
    /// <summary>Unity keeps Canvas in UnityEngine, not in UnityEngine.UI.</summary>
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}
