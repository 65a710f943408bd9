/*
 * Routes PlayerInput action callbacks either to a gameplay input backend or to the in-game menu.
 * Awake picks the backend, finds the scene objects it drives, and subscribes SwitchInput to four
 * static UI events. SwitchInput moves PlayerInput between the "UI" and "Gameplay" action maps.
 * Gameplay actions go to extendedGameplay, and menu actions go to the InGameGui found at Awake.
 * Update ticks the backend only while the Gameplay map is current, and it repeats the last aim
 * delta every frame while aiming.
 */
using System;
using JetBrains.Annotations;
using UnityEngine.InputSystem;
using UnityEngine;
using VeldeFen.Debug;
using com.veldefen.input;

public class InputManager : MonoBehaviour, InputInterface
{
    [Header("Unity EDITOR"), SerializeField]
    private bool forceTouchControls = false;


    private IInput gameplay;
    private IExtendedInput extendedGameplay;
    
    private IMenuInput menu;
    private PlayerInput playerInput;
    private InputActionMap gameplayActionMap;
    private InputActionMap uiActionMap;

    private Vector2 aimDelta = Vector2.zero;
    private bool isAiming = false;


    private void Awake()
    {
        // Camera.main must exist and carry a CameraController, or Awake throws here before any
        // event is subscribed.
        CameraController cameraController = Camera.main.GetComponent<CameraController>();
        var zucko = FindObjectOfType<ZuckoController>();
        var guide = FindObjectOfType<GuideController>();
        menu = FindObjectOfType<InGameGui>();

        // The two action maps are read from the PlayerInput on this GameObject. The field is then
        // replaced by the PlayerInput that FindObjectOfType returns, and that is the one Update
        // and SwitchInput read.
        TryGetComponent<PlayerInput>(out playerInput);
        gameplayActionMap = playerInput.actions.FindActionMap("Gameplay");
        uiActionMap = playerInput.actions.FindActionMap("UI");

        playerInput = FindObjectOfType<PlayerInput>();
        PlatformInputManager.SetCorrectControlSchemeForPlayer();
        
        // These events are static, so OnDestroy must remove the same four handlers or they would
        // keep calling into a destroyed component.
        InGameGui.MenuSwitch += SwitchInput;
        StorySplashScreen.SplashShown += SwitchInput;
        LevelEndScreen.LevelEndShow += SwitchInput;
        ChooseGameModePanel.GameModeShow += SwitchInput;

        // Unless touch is forced, the backend is always StandaloneInput. When touch is forced, it
        // is TouchInput on touch-capable devices and MouseInput otherwise. In that forced case
        // extendedGameplay is null, so every ?. call below does nothing.
        var standaloneInput = forceTouchControls ? null : new StandaloneInput(cameraController, zucko, guide);
        gameplay = standaloneInput != null ? standaloneInput : Input.touchSupported ? new TouchInput(cameraController, zucko, guide) : new MouseInput(cameraController, zucko, guide);
        extendedGameplay = standaloneInput;
        Log.D($"InputManager Awake input = {this.gameplay}");
    }


    private void OnDestroy()
    {
        InGameGui.MenuSwitch -= SwitchInput;
        StorySplashScreen.SplashShown -= SwitchInput;
        LevelEndScreen.LevelEndShow -= SwitchInput;
        ChooseGameModePanel.GameModeShow -= SwitchInput;
    }

    /// <summary>
    /// uiInput true selects the UI map and false selects the Gameplay map; the control scheme is
    /// reapplied after each switch.
    /// </summary>
    private void SwitchInput(bool uiInput)
    {
        playerInput = FindObjectOfType<PlayerInput>();
        if (playerInput != null)
        {
            playerInput.currentActionMap = uiInput ? uiActionMap : gameplayActionMap;
            PlatformInputManager.SetCorrectControlSchemeForPlayer();
        }
    }

    /// <summary>
    /// Only regaining focus reapplies the control scheme; losing it does nothing.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if(focus)
            PlatformInputManager.SetCorrectControlSchemeForPlayer();
    }

    public void InputEnabledHUD(bool enabled)
    {
        gameplay.EnableHUD(enabled);
    }

    public void EnableShotInput(bool enable = true)
    {
        gameplay.EnableShotInput(enable);
    }

    public void DisableInput()
    {
        gameplay.DisableInput();
    }

    public void EnableInput()
    {
        gameplay.EnableInput();
    }
    
    
    /// <summary>
    /// On cancel, 0 is sent so that zooming stops when the control is released rather than holding
    /// the last value.
    /// </summary>
    [UsedImplicitly]
    public void Zoom(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            extendedGameplay?.Zoom(context.ReadValue<float>());
        }
        else if (context.canceled)
        {
            extendedGameplay?.Zoom(0);
        }
    }

    /// <summary>
    /// On cancel, Vector2.zero is sent so that movement stops instead of repeating the last
    /// direction.
    /// </summary>
    [UsedImplicitly]
    public void Move(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            extendedGameplay?.Move(context.ReadValue<Vector2>());
        }
        else if (context.canceled)
        {
            extendedGameplay?.Move(Vector2.zero);
        }
    }

    /// <summary>
    /// started calls AimStart, performed calls Aim, and canceled calls AimCancel and clears
    /// isAiming. aimDelta is kept so that Update keeps resending it between callbacks.
    /// </summary>
    [UsedImplicitly]
    public void Aim(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            aimDelta = context.ReadValue<Vector2>();
            extendedGameplay?.Aim(aimDelta);
            isAiming = true;
        }
        else
        {
            if (context.started)
            {
                aimDelta = context.ReadValue<Vector2>();
                extendedGameplay?.AimStart(aimDelta);
                isAiming = true;
            }
            else if (context.canceled)
            {
                extendedGameplay?.AimCancel();
                isAiming = false;
            }
        }
    }

    [UsedImplicitly]
    public void Shoot(InputAction.CallbackContext context)
    {
        if (context.performed) extendedGameplay?.Shot();
    }

    [UsedImplicitly]
    public void CenterCamera(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            extendedGameplay?.CenterCamera();
        }
    }

    /// <summary>
    /// Pause only opens the menu when no menu is already shown and pausing is allowed. Any aim in
    /// progress is cancelled first.
    /// </summary>
    [UsedImplicitly]
    public void Pause(InputAction.CallbackContext context)
    {
        if (context.performed && !menu.IsInMenu && menu.IsPauseAvailable)
        {
            if (context.ReadValueAsButton())
            {
                extendedGameplay?.AimCancel();
                menu?.ShowMenu();
            }
        }
    }
    
    [UsedImplicitly]
    public void Confirm(InputAction.CallbackContext context)
    {
        // Exceptions from the menu are caught here, and only their stack trace is logged.
        try
        {
            if (context.performed && context.ReadValueAsButton())
            {
                menu?.Confirm();
            }
        }catch(Exception e) { Debug.LogError(e.StackTrace); }
    }
    
    [UsedImplicitly]
    public void Select(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            menu?.Select(context.ReadValue<Vector2>());
        }else if (context.phase == InputActionPhase.Canceled)
        {
            menu?.SelectCancel();
        }
    }

    /// <summary>
    /// The axis value is floored to an int, so -0.5 becomes -1 and 0.9 becomes 0.
    /// </summary>
    [UsedImplicitly]
    public void SecondarySelect(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            menu?.SecondarySelect(Mathf.FloorToInt(context.ReadValue<float>()));
        }
    }

    [UsedImplicitly]
    public void Cancel(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            if (context.ReadValueAsButton())
            {
                menu?.Cancel();
            }
        }
    }

    /// <summary>
    /// InputUpdate runs only while the Gameplay map is current, so opening a menu freezes per-frame
    /// gameplay input.
    /// </summary>
    private void Update()
    {
        if (playerInput.currentActionMap == gameplayActionMap) gameplay.InputUpdate(Time.deltaTime);
        if(isAiming) extendedGameplay?.Aim(aimDelta);
    }
}
