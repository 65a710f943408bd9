using System;
using UnityEngine;

/// <summary>
/// A trigger area that ends the shot as soon as the ball enters it. Entering only reports the
/// hazard; SceneController decides whether it runs and then calls ExecuteHazard.
/// </summary>
public class InstantHazard : MonoBehaviour
{
    private Action<InstantHazard> triggeredCallback;
    private Action occurredCallback;

    public void SetCallbacks(Action<InstantHazard> triggered, Action occurred)
    {
        triggeredCallback = triggered;
        occurredCallback = occurred;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Ball"))
        {
            triggeredCallback?.Invoke(this);
        }
    }

    public void ExecuteHazard()
    {
        occurredCallback?.Invoke();
    }
}
