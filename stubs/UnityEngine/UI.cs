// Stand-in for Unity's UI and event system (not rebuilt): only the members that src/ and host/ call.
// Nothing is drawn; host/ wires each Button's onClick as the scene would.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public override string ToString() => "text \"" + text + "\"";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public override string ToString() => "image " + sprite?.name;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();
        public override string ToString() => interactable ? "button" : "button locked";

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() { foreach (var call in listeners) call(); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
