/*
 * Keeps one persistent instance that re-finds the scene's PlayerInput and reacts to input devices
 * being added, reconnected or lost. Start is a coroutine. It keeps the first instance across scene
 * loads, snapshots the current devices, and waits one second. It then finds PlayerInput,
 * subscribes to scene loads and device changes, and applies the control scheme. After each scene
 * load, PlayerInput is looked up again one second later. The static
 * SetCorrectControlSchemeForPlayer can be called from anywhere without the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class PlatformInputManager : MonoBehaviour
{
    public static PlatformInputManager instance;

    private PlayerInput playerInput;
    private InputActionMap anyActionMap;
    private InputAction anyInputAction;
    private List<InputDevice> connectedInputDevices;
    private InputActionMap disabledActionMap;
    private float lastTimeCalled;
    
    [NonSerialized]
    public int activeDeviceId = -1;

    private IEnumerator Start()
    {
        // A later copy is destroyed at once, and yield break stops it from registering any
        // handlers.
        if(instance != null)
        {
            DestroyImmediate(gameObject);
            yield break;
        }
        instance = this;

        DontDestroyOnLoad(gameObject);

        // The device list is copied only here, so SetActiveDeviceUID acts on the devices present
        // at Start.
        connectedInputDevices = new List<InputDevice>(InputSystem.devices);
        VelnoTro.Log($"[PlatformInputManager]InputSystem.devices: {InputSystem.devices.Count}, connectedInputDevices: {connectedInputDevices.Count}");

        // Subscriptions happen only after this one-second wait, so scene loads and device changes
        // during that second are not observed.
        yield return new WaitForSeconds(1);

        playerInput = FindObjectOfType<PlayerInput>();
        SceneManager.sceneLoaded += OnSceneLoaded;

        SetCorrectControlSchemeForPlayer();
        InputSystem.onDeviceChange += InputSystem_OnDeviceChange;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadMode)
    {
        StartCoroutine(CoFindPlayerInput());
    }


    IEnumerator CoFindPlayerInput()
    {
        yield return new WaitForSeconds(1);
        playerInput = FindObjectOfType<PlayerInput>();
        VelnoTro.Log("<color=yellow>Finded Player input => " + playerInput + "</color>");
    }

    private void InputSystem_OnDeviceChange(InputDevice input, InputDeviceChange change)
    {
        VelnoTro.Log($"[InputSystem_OnDeviceChange] input {input}, InputDeviceChange {change}");
        switch (change)
        {
            // On disconnect, the control scheme is reapplied so that input can move to a remaining
            // device.
            case InputDeviceChange.Disconnected:
                CallControllerApplet(OnControllerAdded);
                SetCorrectControlSchemeForPlayer();
                break;
            case InputDeviceChange.Added:
            case InputDeviceChange.Reconnected:
                OnControllerAdded();
                break;

            default:
                break;
        }
    }

    void OnControllerAdded()
    {
        VelnoTro.Log("[PlatformInputManage] On Controller Added");
        playerInput = FindObjectOfType<PlayerInput>();
    }

    public void CallControllerApplet(Action onSuccess)
    {
    }

    /// <summary>
    /// With -1, every listed device is enabled. With any other id, only the device with that id
    /// stays enabled and the rest are disabled; for example, 5 keeps only deviceId 5.
    /// </summary>
    internal void SetActiveDeviceUID(int deviceId)
    {
        activeDeviceId = deviceId;

        foreach (var device in connectedInputDevices)
        {
            if (activeDeviceId == -1 || device.deviceId == activeDeviceId)
                InputSystem.EnableDevice(device);
            else
                InputSystem.DisableDevice(device);
        }
    }

    /// <summary>
    /// Auto-switching is turned back on, the default scheme is set to Mouse&amp;Keyboard, and every
    /// current device is enabled. A missing PlayerInput returns early, and exceptions are logged
    /// rather than thrown.
    /// </summary>
    public static void SetCorrectControlSchemeForPlayer()
    {

        try
        {
            PlayerInput playerInput = FindObjectOfType<PlayerInput>();
            if (playerInput == null) return;

            VelnoTro.Log($"[Belbelia] current controlScheme: {playerInput.currentControlScheme}");
            // Enable Mouse&Keyboard input, as it was disabled in AndroidDevicesInputSetter
            playerInput.neverAutoSwitchControlSchemes = false;
            playerInput.defaultControlScheme = "Mouse&Keyboard";

            foreach (var device in InputSystem.devices)
                InputSystem.EnableDevice(device);
        }
        catch (Exception e)
        {
            VelnoTro.LogError(e);
        }
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        InputSystem.onDeviceChange -= InputSystem_OnDeviceChange;
    }
}
