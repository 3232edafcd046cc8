// Stand-in for Unity's UI (UnityEngine.UI), UnityEngine.Events, UnityEngine.EventSystems and
// UnityEngine.SceneManagement: the members the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added at run time are not copied by Instantiate; persistent ones, as the inspector
    /// wires them, are, with a target inside the copied hierarchy pointing at its copy.
    /// </summary>
    public abstract class UnityEventBase
    {
        internal List<(Object target, string method)> persistent = new List<(Object, string)>();

        public void AddPersistentListener(Object target, string methodName) { persistent.Add((target, methodName)); }

        protected void InvokePersistent(params object[] args)
        {
            foreach (var (target, method) in persistent.ToArray())
                if (target) target.GetType().GetMethod(method, args.Select(a => a.GetType()).ToArray()).Invoke(target, args);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        /// <summary>A tap: pointer down, then click, to every handler on the object in component order.</summary>
        public static void Tap(GameObject target)
        {
            var data = new PointerEventData();
            foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) if (Enabled(h)) h.OnPointerDown(data);
            foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) if (Enabled(h) && target.activeInHierarchy) h.OnPointerClick(data);
        }

        static bool Enabled(object handler) { return !(handler is Behaviour b) || b.enabled; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.QueueLoad(sceneName, mode); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in toggles.ToArray()) if (t != on && t) t.isOn = false;
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        ToggleGroup toggleGroup;
        bool on;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup?.toggles.Remove(this);
                toggleGroup = value;
                toggleGroup?.toggles.Add(this);
                if (on) toggleGroup?.NotifyToggleOn(this);
            }
        }

        /// <summary>Fires onValueChanged on a change; on turns the group's others off.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                // Turning off the one toggle that is on in a group that does not allow switch-off
                // is carried out here, unlike Unity, which keeps that toggle on; only a click is
                // refused, in OnPointerClick.
                on = value;
                if (on && toggleGroup) toggleGroup.NotifyToggleOn(this);
                onValueChanged.Invoke(on);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable || !isActiveAndEnabled) return;
            if (on && toggleGroup && !toggleGroup.allowSwitchOff) return;
            isOn = !on;
        }
    }
}
