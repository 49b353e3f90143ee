// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Image, Text, Button, ScrollRect), its events
// (UnityEngine.Events) and CanvasRenderer. Not Unity's code: no drawing or layout, only the state the
// scripts set and read (alpha is only set, so it is not kept). A button's click is onClick.Invoke(): the
// calls wired in its view file first, then the listeners added by the scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasRenderer
    {
        public void SetAlpha(float alpha) { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public void StopMovement() { }    // no inertia here
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();
        // Calls wired in the view file (kept by Instantiate, pointed at the copy's scripts).
        internal List<(Object target, string method, string arg)> calls = new List<(Object, string, string)>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (var c in calls.ToArray())
            {
                MethodInfo m = FindMethod(c.target.GetType(), c.method, c.arg != null);
                object[] args = c.arg == null ? null : new[] { Convert.ChangeType(c.arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                try { m.Invoke(c.target, args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            foreach (UnityAction a in listeners.ToArray()) a();
        }

        // The public method of that name taking one argument or none, the most derived first.
        internal static MethodInfo FindMethod(Type type, string name, bool oneArg)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == (oneArg ? 1 : 0)) return m;
            throw new MissingMethodException(type.Name, name);
        }

        internal UnityEvent Copy(IDictionary<object, object> map)
        {
            var e = new UnityEvent();
            foreach (var c in calls)
                e.calls.Add((map.TryGetValue(c.target, out object t) ? (Object)t : c.target, c.method, c.arg));
            return e;
        }
    }
}

namespace UnityEditor.Events
{
    // Stand-in for the Unity editor's wiring of a button in a scene: a persistent call, which Instantiate
    // keeps and points at the copy's script (the host's scene set-up uses it). Not Unity's code.
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent e, UnityEngine.Events.UnityAction call)
        {
            e.calls.Add(((UnityEngine.Object)call.Target, call.Method.Name, null));
        }
    }
}
