using UnityEngine;

/// <summary>
/// Removes its GameObject in non-debug builds.
/// </summary>
public class AvailableInDevModeOnly : MonoBehaviour
{
    private void Start()
    {
        if (!Debug.isDebugBuild)
        {
            Destroy(gameObject);
        }
    }
}
