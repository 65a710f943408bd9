// Stand-in for UnityEngine.EventSystems (no renderer or pointer raycasts here): the current EventSystem and its selection.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public class EventSystem : MonoBehaviour {
        static readonly List<EventSystem> active = new List<EventSystem>();
        public static EventSystem current => active.Count > 0 ? active[active.Count - 1] : null;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        protected virtual void OnEnable() => active.Add(this);
        protected virtual void OnDisable() => active.Remove(this);
    }

    public class PointerEventData {
        public PointerEventData(EventSystem eventSystem) { }
    }
}
