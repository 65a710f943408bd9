using UnityEngine;

/// <summary>
/// Removes only this component, not its GameObject, in non-debug builds.
/// </summary>
public class AvailableInDevModeOnly : MonoBehaviour
{
    private void Start()
    {
        if (!Debug.isDebugBuild)
        {
            Destroy(this);
        }
    }
}
