/*
 * Waits for the first button press on any input device, records that device as the active one in
 * PlatformInputManager and applies the matching control scheme. It then hides itself and invokes
 * pressAnyKeyCallback. The listening action is created in Start and is enabled and disabled along
 * with the component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class PressAnyKeyToContinue : MonoBehaviour {
    [SerializeField] private Text pressAnyKey;
    AsyncOperation loadsceneOperation;

    public System.Action pressAnyKeyCallback;
    [SerializeField] private Text demoDisclaimer;

    InputAction anyInputAction;
    InputActionMap anyActionMap;

    private void Awake() {
    }

    IEnumerator Start() {
        if (Utils.IsDemoBuild()) {
            demoDisclaimer.gameObject.SetActive(true);
        }

        Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
        anyActionMap = new InputActionMap();
        // The binding matches every button-type control on every device; PassThrough reports each
        // value change directly.
        anyInputAction = new InputAction(type: InputActionType.PassThrough, binding: "/*/<button>");


        VelnoTro.Log("Controls Count ==> " + anyInputAction.controls.Count);

        anyInputAction.performed += AnyInputAction_performed;
        foreach (var device in InputSystem.devices) {
            InputSystem.EnableDevice(device);
        }

        anyInputAction.Enable();

        yield return true;

    }


    private void AnyInputAction_performed(InputAction.CallbackContext context) {
        VelnoTro.Log("Pressed!");
        VelnoTro.Log("value type=> " + context.valueType);
        VelnoTro.Log("action => " + context.action);
        VelnoTro.Log("Called from controller => " + context.control);
        PlatformInputManager.instance.SetActiveDeviceUID(context.control.device.deviceId);
        PlatformInputManager.SetCorrectControlSchemeForPlayer();

        ContinueProgress();
    }

    void ContinueProgress() {
        gameObject.SetActive(false);
        pressAnyKeyCallback?.Invoke();
        anyInputAction?.Disable();
    }

    private void OnDestroy() {
        anyInputAction?.Disable();
    }


    private void OnDisable() {
        anyInputAction?.Disable();
    }

    /// <summary>
    /// anyInputAction is null until Start creates it, so the first enable does nothing and Start
    /// enables the action instead.
    /// </summary>
    private void OnEnable() {
        anyInputAction?.Enable();
    }
}
