// Stand-in for Unity's event system (UnityEngine.EventSystems): only what src/ uses.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        /// <summary>The most recently enabled EventSystem that is still active and enabled.</summary>
        public static EventSystem current { get { return enabledSystems.LastOrDefault(e => e); } }

        void OnEnable() { enabledSystems.RemoveAll(e => !e || e == this); enabledSystems.Add(this); }
        void OnDisable() { enabledSystems.Remove(this); }

        /// <summary>True when the host put this frame's touch on a UI element (Input.Set's onUI).</summary>
        public bool IsPointerOverGameObject() { return Input.overUI; }
    }
}
