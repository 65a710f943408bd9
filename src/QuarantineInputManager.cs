/*
 * Handles menu-only input in a scene. Start finds the InGameGui menu, initialises GamePrefManager
 * and activates the default player-input object. It then waits until the end of the frame, when
 * that object's PlayerInput can be found, and applies the control scheme. The callbacks forward
 * confirm, select, secondary select and cancel to the menu, and each is skipped when no menu was
 * found.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.InputSystem;

public class QuarantineInputManager : MonoBehaviour
{
    private com.veldefen.input.IMenuInput menu;
    
    [SerializeField]
    private GameObject playerInputManagerDefault;
    
    [SerializeField]
    private GameObject playerInputManagerAlternate;

    private IEnumerator Start()
    {
        menu = FindObjectOfType<InGameGui>();
        GamePrefManager.Init();
        playerInputManagerDefault.SetActive(true);

        // The control scheme is applied one frame later, after the activated object has had a
        // chance to initialise its PlayerInput.
        yield return new WaitForEndOfFrame();
        PlatformInputManager.SetCorrectControlSchemeForPlayer();
        yield return null;
    }

    [UsedImplicitly]
    public void Confirm(InputAction.CallbackContext context)
    {
        try
        {
            // Both the button reading and the performed phase must hold, so a release or a started
            // phase alone does nothing.
            if (context.ReadValueAsButton() && context.performed)
            {
                menu?.Confirm();
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    [UsedImplicitly]
    public void Select(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            menu?.Select(context.ReadValue<Vector2>());
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            menu?.SelectCancel();
        }
    }

    [UsedImplicitly]
    public void SecondarySelect(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            // The float is floored to an int before it reaches the menu, so 0.9 becomes 0.
            menu?.SecondarySelect(Mathf.FloorToInt(context.ReadValue<float>()));
        }
    }

    [UsedImplicitly]
    public void Cancel(InputAction.CallbackContext context)
    {
        if (context.ReadValueAsButton() && context.performed)
        {
            menu?.Cancel();
        }
    }
}
