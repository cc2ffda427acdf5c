// Stand-in for Unity's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): the members that the game's scripts use.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A scene event; the host wires its listeners with AddListener, as a level's saved calls would be.</summary>
    public class UnityEvent
    {
        readonly List<System.Action> _calls = new List<System.Action>();
        public void AddListener(System.Action call) { _calls.Add(call); }
        public void Invoke() { foreach (var call in _calls.ToArray()) call(); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    /// <summary>Shows its text: each new text is one Debug.Log line.</summary>
    public class Text : Graphic
    {
        string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                if (value != _text) Debug.Log("Text: " + value);
                _text = value;
            }
        }
    }

    public class Image : Graphic { }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}
