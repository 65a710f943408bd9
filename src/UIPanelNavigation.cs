using UnityEngine;
using UnityEngine.EventSystems;

public class UIPanelNavigation : MonoBehaviour
{
    /// <summary>
    /// Moves the UI selection to target, so keys and pads have something to act on.
    /// </summary>
    public void ForceFocus(GameObject target)
    {
        EventSystem.current.SetSelectedGameObject(target);
    }
}
