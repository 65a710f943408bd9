// Stand-in for UnityEngine.UI (no renderer here): Text, Button, Scrollbar as plain state; Text.VisibleTexts() tells what the screen shows.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        public Color color = Color.white;
    }

    public class Text : Graphic {
        public string text = "";

        /// <summary>Host: the text of every enabled Text on an active object.</summary>
        public static string[] VisibleTexts() {
            return Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.gameObject.activeInHierarchy).Select(t => t.text).ToArray();
        }
    }

    public class Selectable : MonoBehaviour {
        public bool interactable = true;

        public void Select() { }
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData) {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Scrollbar : Selectable {
        public int numberOfSteps;
    }
}
