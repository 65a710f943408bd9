// Stand-in for UnityEngine.EventSystems (no renderer or pointer raycasts here): the current EventSystem.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public class EventSystem : MonoBehaviour {
        static readonly List<EventSystem> active = new List<EventSystem>();
        public static EventSystem current => active.Count > 0 ? active[active.Count - 1] : null;

        public void SetSelectedGameObject(GameObject selected) { }

        protected virtual void OnEnable() => active.Add(this);
        protected virtual void OnDisable() => active.Remove(this);
    }

    public class PointerEventData {
        public PointerEventData(EventSystem eventSystem) { }
    }
}
