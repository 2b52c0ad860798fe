// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and pointer events
// (UnityEngine.EventSystems): plain holders; a Button's onClick runs the persistent calls that the
// scene wires, as a saved scene would.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        public class PersistentCall
        {
            public Object target;
            public string methodName;
            public string argument;
        }

        public List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>Wires a call as the editor saves it: target, method name, and an optional argument.</summary>
        public void AddPersistentListener(Object target, string methodName, string argument = null) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });

        public int GetPersistentEventCount() => persistentCalls.Count;
        public Object GetPersistentTarget(int index) => persistentCalls[index].target;
        public string GetPersistentMethodName(int index) => persistentCalls[index].methodName;

        public void Invoke()
        {
            foreach (var call in persistentCalls.ToArray())
                if (call.target) Engine.Send(call.target, call.methodName, call.argument, call.argument != null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public enum Type { Simple, Filled }
        public Type type;
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
    }
}
