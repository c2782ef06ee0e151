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

        /// <summary>As Unity: the same as pointerId -1 (the left mouse button), so never a touch.</summary>
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        /// <summary>True when the host put this frame's touch with that fingerId on a UI element (Input.Set's onUI);
        /// for -1 only off touch platforms, when the mouse (the emulated pointer) is over UI.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            bool touchPlatform = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
            if (pointerId == -1) return !touchPlatform && Input.overUI;
            return Input.overUI && Input.touchCount > 0 && Input.GetTouch(0).fingerId == pointerId;
        }
    }
}
