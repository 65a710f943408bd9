using UnityEngine;
using UnityEngine.EventSystems;

public class UIPanelNavigation : MonoBehaviour
{
    /// <summary>
    /// Moves the UI selection to target, so keys and pads have something to act on.
    /// </summary>
    public void ForceFocus(GameObject target)
    {
        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(target);
        }
    }
}
